/*
 * Defines the enums the service contract sends over the wire: adapter action flags, object types
 * and selection masks, client kinds, and register and call results. Each is a DataContract with
 * EnumMember values so WCF can serialize it.
 */
using System;
using System.Runtime.Serialization;
using System.Net.NetworkInformation;

using Fendavel.MInfraIS2.Info;
using Fendavel.MSystemHlp;
using Fendavel.MSystemHlp.Web;

namespace Fendavel.MInfraIS2
{
	#region Local Subobjects
	/// <summary>
	/// These are bit flags: zero means nothing is blocked, so ScanAll is the empty set, and
	/// BlockWLanScan | BlockRouterScan gives 0x6.
	/// </summary>
	[DataContract]
	[Flags]
	public enum ActionMode:int
	{
		[EnumMember]ScanAll                       = 0x00000000,
		[EnumMember]BlockIPMacScan                = 0x00000001,
		[EnumMember]BlockWLanScan                 = 0x00000002,
		[EnumMember]BlockRouterScan               = 0x00000004,
		[EnumMember]BlockHomePlugScan             = 0x00000008,
		[EnumMember]IPMacOnetime                  = 0x00000010,
		[EnumMember]VolatileMarkAsVirtualAdapter  = 0x00000020, // Adapter is marked as virtual adapter for the duration of the device presence (volatile)
		[EnumMember]BlockPktListen                = 0x00000040,
		[EnumMember]VolatileMarkAsScanning        = 0x00000080 // $Revision 1.7.x
	}

	/// <summary>
	/// The values name one object kind each and are not bit positions; AdapterList (3) has no bit
	/// in CMIOBObjectMask.
	/// </summary>
	[DataContract]
	public enum CMIOBObjectType
	{
		[EnumMember]Adapter              = 0x00000000,
		[EnumMember]IPMac                = 0x00000001,
		[EnumMember]ComputerExtended     = 0x00000002,
		[EnumMember]AdapterList          = 0x00000003,
		[EnumMember]WlanBssid            = 0x00000004,
		[EnumMember]TR64Router           = 0x00000005,
		[EnumMember]Connection           = 0x00000006,
		[EnumMember]RASEntry             = 0x00000007,
		[EnumMember]WLANProfile          = 0x00000008,
		[EnumMember]UPnPDevice           = 0x00000009,
		[EnumMember]MedienCenter         = 0x0000000A,
	}

	/// <summary>
	/// Each object kind has its own bit, in the same order as CMIOBObjectType but without
	/// AdapterList, followed by three bits that are not object kinds.
	/// </summary>
	[Flags]
	[DataContract]
	public enum CMIOBObjectMask:int
	{
		[EnumMember]None              = 0x00000000,
		[EnumMember]Adapter           = 0x00000001,
		[EnumMember]IPMac             = 0x00000002,
		[EnumMember]ComputerExtended  = 0x00000004,
		[EnumMember]WlanBssid         = 0x00000008,
		[EnumMember]TR64Router        = 0x00000010,
		[EnumMember]Connection        = 0x00000020,
		[EnumMember]RASEntry          = 0x00000040,
		[EnumMember]WLANProfile       = 0x00000080,
		[EnumMember]UPnPDevice        = 0x00000100,
		[EnumMember]MedienCenter      = 0x00000200, // $Revision 1.8.3

		[EnumMember]RequestAlive      = 0x00000400,
		[EnumMember]ServiceState      = 0x00000800,
		[EnumMember]SpFWUp            = 0x00001000,

		/// <summary>
		/// 0x1FFF sets bits 0 to 12, which is every named flag from Adapter through SpFWUp. All
		/// also sets the three unassigned bits above them.
		/// </summary>
		[EnumMember]IFVersionV100    =  0x00001FFF,
		[EnumMember]All              =  0x0000FFFF,
	}

	[DataContract]
	public enum ClientCommand
	{
		[EnumMember]ShowInstance = 0
	}

	[DataContract]
	public enum ClientType
	{
		[EnumMember]TAHM = 0,
		[EnumMember]InfoView = 1,
		[EnumMember]ClientInfoConsumer = 2,
		[EnumMember]SpareClient1 = 3,
		[EnumMember]SpareClient2 = 4,
		[EnumMember]SpareClient3 = 5,
		[EnumMember]SpareClient4 = 6,
		[EnumMember]SpareClient5 = 7,
		[EnumMember]SpareClient6 = 8
	}

	/// <summary>
	/// The values are implicit, from OK as 0 to InvalidCall as 8, so inserting a member shifts the
	/// numbers of the ones after it.
	/// </summary>
	[DataContract]
	public enum ClientRegisterReturn
	{
		[EnumMember]
		OK,
		[EnumMember]
		DuplicateInstance,
		[EnumMember]
		DuplicateInstanceOtherUser,
		[EnumMember]
		AlreadyRegistered,
		[EnumMember]
		InvalidGuid,
		[EnumMember]
		VersionNotSupported,
		[EnumMember]
		VersionToOld,
		[EnumMember]
		VersionToOldNeedsUpdate,
		[EnumMember]
		InvalidCall
	}

	[DataContract]
	public enum CommonReturn
	{
		[EnumMember]
		OK,
		[EnumMember]
		VersionNotSupported,
		[EnumMember]
		VersionToOld,
		[EnumMember]
		VersionToOldNeedsUpdate,
		[EnumMember]
		InvalidCall
	}

	/// <summary>
	/// The command that IClientInfo.Command carries; ClientCommandWrapper sends one per trigger.
	/// </summary>
	[DataContract]
	public enum ServiceCmd
	{
		[EnumMember]ForceRasRefresh,
		[EnumMember]ForceWLanRefresh,
		[EnumMember]ForceComputerExtendedShareListRefresh,
		[EnumMember]ForceComputerExtendedDrivesListRefresh,
		[EnumMember]ForceAdapterActionMode,
		[EnumMember]ForceRouterAcquireExtData,
		[EnumMember]ForceRouterAcquireDeviceInfoData,
		[EnumMember]ForceUPnPRefresh,
		[EnumMember]ForceScanningMode
	}

	[DataContract]
	public enum ScanningModus
	{
		[EnumMember]Auto = 0,
		[EnumMember]OnDemand = 1
	}
	#endregion
}
