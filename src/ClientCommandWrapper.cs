using System;
using System.Diagnostics;

namespace Fendavel.MInfraIS2
{
	#if DEBUG
	[DebuggerStepThrough]
	#endif
	public sealed class ClientCommandWrapper
	{
		private IClientInfo IF;
		private Guid id;

		#region Construction, Destruction
		public ClientCommandWrapper() {}

		public ClientCommandWrapper (IClientInfo inf, Guid id)
		{
			this.IF = inf;
			this.id = id;
		}

		public void Init (IClientInfo inf, Guid id)
		{
			this.IF = inf;
			this.id = id;
		}

		public void InitIF (IClientInfo inf)
		{
			this.IF = inf;
		}

		public void InittID (Guid id)
		{
			this.id = id;
		}
		#endregion // Construction, Destruction


		#region From 1.3.x ComputerExtended, Drives & Shares Scanning
		/// <summary>
		/// Trigger RasEntryScan (only when it was not disable before)
		/// </summary>
		/// <remarks>
		/// Use this call, if you want to let us scan all RAS entries once more at a time point
		/// that you consider as adequate.
		/// </remarks>
		public void RasRefresh()
		{
			IF.Command (id, 
			            ServiceCmd.ForceRasRefresh,
			            null,
				        null
				       );
		}

		public void RasRefresh (string wait4EntryName)
		{
			IF.Command (id, 
			            ServiceCmd.ForceRasRefresh,
			            wait4EntryName,
				        null
				       );
		}
		#endregion

		#region From 1.7.x WlanBssids Scanning Trigger
		/// <summary>
		/// Trigger WlanBssidScan (only when it was not disable before)
		/// </summary>
		/// <param name="adapterGuid">Guid of the WLanBssid Adapter which should be scanned!</param>
		/// <remarks>
		/// Use this call, if you want to let us scan all Wlan Bssids once more at a time point
		/// that you consider as adequate.
		/// </remarks>
		public void WLanRefresh (Guid adapterGuid)
		{
			IF.Command (id, 
			            ServiceCmd.ForceWLanRefresh,
			            adapterGuid.ToString(),
				        null
				       );
		}

		public void WLanRefresh (Guid adapterGuid, string wait4WlanProfile)
		{
			IF.Command (id, 
			            ServiceCmd.ForceWLanRefresh,
			            adapterGuid.ToString(),
				        wait4WlanProfile
				       );
		}
		#endregion

		#region From 1.7.x ComputerExtended Scanning Trigger
		/// <summary>
		/// Trigger ComputerExtendedSharesScan (only when it was not disable before)
		/// </summary>
		/// <remarks>
		/// Use this call, if you want to let us re-scan once more at a time point
		/// that you consider as adequate.
		/// </remarks>
		public void ComputerExtendedShareListRefresh()
		{
			IF.Command (id, 
			            ServiceCmd.ForceComputerExtendedShareListRefresh,
			            null,
				        null
				       );
		}
		#endregion

		#region From 1.7.x ComputerExtended Scanning Trigger
		/// <summary>
		/// Trigger ComputerExtendedDrivesScan (only when it was not disable before)
		/// </summary>
		/// <remarks>
		/// Use this call, if you want to let us re-scan once more at a time point
		/// that you consider as adequate.
		/// </remarks>
		public void ComputerExtendedDrivesListRefresh()
		{
			IF.Command (id, 
			            ServiceCmd.ForceComputerExtendedDrivesListRefresh,
			            null,
				        null
				       );
		}
		#endregion


		#region From 1.3.7
		#region From 1.7.x Adapter Action Mode
		public void AdapterActionMode (string adapterDeviceID, ActionMode actionModeParams)
		{
			IF.Command (id, 
			            ServiceCmd.ForceAdapterActionMode,
			            adapterDeviceID,
				        actionModeParams.ToString()
				       );
		}
		#endregion

		#region From 1.5.7 TR64 Router
		public void RouterAcquireExtData (string adapterDeviceID )
		{
			IF.Command (id,
						ServiceCmd.ForceRouterAcquireExtData,
						adapterDeviceID,
						null
						);
		}
		public void RouterAcquireDeviceInfoData (string adapterDeviceID )
		{
			IF.Command (id,
						ServiceCmd.ForceRouterAcquireDeviceInfoData,
						adapterDeviceID,
						null
						);
		}
		#endregion

		#region From 1.8.3 UPnP Devices
		public void UPnPRefresh()
		{
			IF.Command (id, 
			            ServiceCmd.ForceUPnPRefresh,
			            null,
				        null
				       );
		}
		#endregion
		#endregion

		#region From 1.7.4
		public void ScanningMode (ServiceScanModeParams scanMode, bool TriggerScanNow)
		{
			IF.Command (id, 
			            ServiceCmd.ForceScanningMode,
			            Convert.ToString (scanMode),
				        Convert.ToString (TriggerScanNow)
				       );
		}

		public static bool TryParse_ScanningMode (string Param1, string Param2, out ServiceScanModeParams scanMode, out bool TriggerScanNow)
		{
			try
			{
				scanMode = ServiceScanModeParams.Parse (Param1);
				TriggerScanNow = System.Convert.ToBoolean (Param2);
				return true;
			}
			catch (Exception)
			{
				scanMode = new ServiceScanModeParams();
				TriggerScanNow = false;
			}
			return false;
		}
		#endregion
	}
}
