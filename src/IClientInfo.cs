/*
 * Declares the WCF duplex contract that clients use to call the monitoring service, with
 * IClientInfoCallback as the channel the service calls back on. A client registers with its own
 * Guid and passes that id to scan control, settings and Command calls. The list getters take no id
 * and return arrays of discovered objects.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;

using Fendavel.MInfraIS2.Info;
using Fendavel.MSystemHlp;
using Fendavel.MSystemHlp.Web;

namespace Fendavel.MInfraIS2
{
	/// <summary>
	/// Service Contract Interface for clients invoking function at service
	/// </summary>
	[ServiceContract (Namespace = "Fendavel.MInfraIS2", CallbackContract = typeof (IClientInfoCallback))]
	public interface IClientInfo
	{
		/// <summary>
		/// The result reports whether the registration was accepted or why it was refused, such as
		/// a duplicate instance or an unsupported version.
		/// </summary>
		[OperationContract]
		ClientRegisterReturn Register (Guid id, ClientType clientType, string version, string user);

		[OperationContract]
		void StartScan (Guid id, int prio, StartScanParams startScanParams);

		[OperationContract]
		void StopScan (Guid id);

		[OperationContract]
		void ChangePrio (Guid id, int prio);

		[OperationContract]
		void UnRegister (Guid id);

		[OperationContract]
		void AutoScan (Guid id, bool on);

		#region CMIOB Get
		
		[OperationContract]
		CMIOB_Adapter[] GetCMIOB_AdapterList();

		[OperationContract]
		CMIOB_IPMac[] GetCMIOB_IPMacList();
		
		[OperationContract]
		CMIOB_ComputerExtended[] GetCMIOB_ComputerExtendedList();

		[OperationContract]
		CMIOB_Connection[] GetCMIOB_ConnectionList();
		
		[OperationContract]
		CMIOB_TR64Router[] GetCMIOB_TR64RouterList();

		[OperationContract]
		CMIOB_RASEntry[] GetCMIOB_RASEntryList();

		[OperationContract]
		CMIOB_WLanBssid[] GetCMIOB_WLanBssidList();

		[OperationContract]
		CMIOB_WLanProfile[] GetCMIOB_WLanProfileList();

		[OperationContract]
		CMIOB_UPnPDevice[] GetCMIOB_UPnPDeviceList();

		[OperationContract]
		CMIOB_MedienCenter[] GetCMIOB_MedienCenterList();
		#endregion

		#region CMIOB Set

		[OperationContract]
		void SetUserInfos (Guid id, Guid baseObID, CMIOBObjectType type, UserInfo userInfo);

		[OperationContract]
		void SetMedienCenterInfos (string userName, WebDAVDriveInfo info);

		[OperationContract]
		void SetUserProxy (Guid id, InternetProxySettings userProxySettings);

		[OperationContract]
		void SetOnlineCheckParams (Guid id, string onlineCheckURI, int onlineCheckInterval);

		[OperationContract]
		void SetUserRasPhonebook (Guid id, string user, string phoneBookPath);

		[OperationContract]
		void SetHotspotSsids(Guid id, Dictionary<string, List<string>> HotspotSsidsWhispr, Dictionary<string, List<string>> HotspotSsidsManual);

		#endregion

		#region IF Service Methods
		[OperationContract]
		void IsAlive (Guid id);

		[OperationContract]
		ServiceState GetServiceState (Guid id);

		[OperationContract]
		void SetStarter();

		/// <summary>
		/// Both parameters are plain strings whose meaning depends on cmd. ClientCommandWrapper
		/// fills them; for example, ScanningMode sends Convert.ToString of the mode and of the
		/// bool, which TryParse_ScanningMode reads back.
		/// </summary>
		[OperationContract]
		void Command (Guid id, ServiceCmd cmd, string param1, string param2);

		[OperationContract]
		void StartLEASpeedportFWUpgrade (Guid id, MACAddress mac, MACAddress adapterMac, string FWPath);

		/// <summary>
		/// The mask is a combination of CMIOBObjectMask flags, such as Adapter | IPMac, which is
		/// 0x3.
		/// </summary>
		[OperationContract]
		CommonReturn SelectMask(Guid id, CMIOBObjectMask mask);
		#endregion

	}

	/// <summary>
	/// Callback contract of IClientInfo: the channel the service calls back on. Nothing in this
	/// library calls back, so it holds no operation.
	/// </summary>
	public interface IClientInfoCallback
	{
	}
}
