/*
 * The enums that the stored records carry over the wire, and the records that IClientInfo only
 * names. Each enum holds a zero member, since every new record holds 0 and the data-contract
 * serializer refuses a value that is not a member.
 */
using System;
using System.Runtime.Serialization;

namespace Fendavel.MInfraIS2.Info
{
    [DataContract]
    public enum Visibility
    {
        [EnumMember]NotInit = 0,
        [EnumMember]Detected = 1,
        [EnumMember]NotDetected = 2,
        [EnumMember]Error = 3
    }

    [DataContract]
    [Flags]
    public enum IPMacChangeFlags
    {
        [EnumMember]none = 0x00000000,
        [EnumMember]LastChangeToDetected = 0x00000001,
        [EnumMember]LastActiveChangeToNotDetected = 0x00000002
    }

    [DataContract]
    [Flags]
    public enum NBShareChangeFlags
    {
        [EnumMember]none = 0x00000000,
        [EnumMember]LastChangeToDetected = 0x00000001,
        [EnumMember]LastActiveChangeToNotDetected = 0x00000002
    }

    [DataContract]
    public enum FWUpdateState { [EnumMember]None = 0 }

    [DataContract]
    public enum HTTPDeviceType { [EnumMember]none = 0 }

    [DataContract]
    public enum HTTPSpecialDetectType
    {
        [EnumMember]none = 0,
        [EnumMember]Speedport_W_100_Repeater = 1
    }

    /// <summary>
    /// uint, since UPnP_Ref.DeviceEx asks Enum.IsDefined with the uint it stores.
    /// </summary>
    [DataContract]
    public enum UPnPDetectTypeEx : uint { [EnumMember]none = 0 }

    [DataContract]
    public enum LogicalDiskInfo_DiskType
    {
        [EnumMember]none = 0,
        [EnumMember]Network_Drive = 1
    }

    [DataContract]
    public enum IPMacType { [EnumMember]none = 0 }

    [DataContract]
    public enum NBServerType { [EnumMember]none = 0 }

    [DataContract]
    public enum HttpReqResult { [EnumMember]none = 0 }

    [DataContract]
    public enum HomePlugModel { [EnumMember]none = 0 }

    [DataContract]
    public enum PlcStatus { [EnumMember]none = 0 }

    [DataContract]
    public enum UPnPDetectType { [EnumMember]none = 0 }

    [DataContract]
    public sealed class CMIOB_Adapter { }

    [DataContract]
    public sealed class CMIOB_Connection { }

    [DataContract]
    public sealed class CMIOB_TR64Router { }

    [DataContract]
    public sealed class CMIOB_RASEntry { }

    [DataContract]
    public sealed class CMIOB_WLanBssid { }

    [DataContract]
    public sealed class CMIOB_WLanProfile { }

    [DataContract]
    public sealed class UserInfo { }
}
