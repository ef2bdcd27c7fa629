/*
 * Defines the serializable contracts exchanged with the remote scanning agent, and the stored UPnP
 * device record. StartScanParams carries client settings and a ServiceScanModeParams to the agent,
 * and ServiceScanState reports the active mode and a sync flag back; a mode can also be built from
 * a comma-separated string. A discovered CMIOB_UPnPDevice is merged into a stored one: its Merge
 * walks down into UPnPEmbeddedDeviceList, each UPnPEmbeddedDevice and that device's service, icon
 * and DLNA document lists, matching items by key and counting every change in a shared counter.
 * Merges change the receiving object in place and can take over the source's arrays and list
 * objects by reference, so the two records may share them afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.ComponentModel;
using System.Diagnostics;
using System.ServiceModel;
using System.Runtime.Serialization;
using Fendavel.MSystemHlp;
using Fendavel.MSystemHlp.Web;
using Fendavel.MInfraIS2;
using Fendavel.MInfraIS2.Info;

namespace Fendavel.MInfraIS2
{
    #region Service Start Data Holder
    /// <summary>
    /// Every property wraps a private field, and the DataMember Order values fix the wire order, so
    /// renaming or renumbering a member breaks exchange with any peer that still uses the current
    /// names and numbers.
    /// </summary>
    [DataContract]
    public sealed class StartScanParams
    {
        // data passed to remote agent service from client application
        private string _UserName;
        private InternetProxySettings _UserProxySettings;
        private string _RasUserPhonebook;
        /// <summary>
        /// Both SSID dictionaries start null, and nothing in this class creates them, so readers
        /// must handle a missing map.
        /// </summary>
        private Dictionary<string, List<string>> _HotspotSsidsWhispr;
        private Dictionary<string, List<string>> _HotspotSsidsManual;
        private string _OnlineCheckURI;
        private int _OnlineCheckInterval;
        private string _ClientDataRootPath;
        private ServiceScanModeParams _ServiceScanModeParams;

        /// <summary>
        /// Leaves every field null or zero. The data-contract serializer does not call this
        /// constructor when it reads an instance, so a default placed here would not apply to
        /// received objects.
        /// </summary>
        public StartScanParams() {

        }

        [DataMember(Order = 1)]
        public string UserName { get { return _UserName; } set { _UserName = value; } }

        [DataMember(Order = 2)]
        public InternetProxySettings UserProxySettings { get { return _UserProxySettings; } set { _UserProxySettings = value; } }

        [DataMember(Order = 3)]
        public string RasUserPhonebook { get { return _RasUserPhonebook; } set { _RasUserPhonebook = value; } }

        [DataMember(Order = 4)]
        public Dictionary<string, List<string>> HotspotSsidsWhispr { get { return _HotspotSsidsWhispr; } set { _HotspotSsidsWhispr = value; } }

        [DataMember(Order = 5)]
        public Dictionary<string, List<string>> HotspotSsidsManual { get { return _HotspotSsidsManual; } set { _HotspotSsidsManual = value; } }

        [DataMember(Order = 6)]
        public string OnlineCheckURI { get { return _OnlineCheckURI; } set { _OnlineCheckURI = value; } }

        [DataMember(Order = 7)]
        public int OnlineCheckInterval { get { return _OnlineCheckInterval; } set { _OnlineCheckInterval = value; } }

        [DataMember(Order = 8)]
        public string ClientDataRootPath { get { return _ClientDataRootPath; } set { _ClientDataRootPath = value; } }

        [DataMember(Order = 9)]
        public ServiceScanModeParams ScanningMode { get { return _ServiceScanModeParams; } set { _ServiceScanModeParams = value; } }

        /// <summary>
        /// Builds one text from LDevUserMsg.z pieces and six format arguments; the phonebook, SSID
        /// maps and data path are never included.
        /// </summary>
        public override string ToString() {
            StringBuilder sb = new StringBuilder(LDevUserMsg.z(null, 0x000001c0));
            // The proxy argument is one of three texts: one for a null UserProxySettings, one when
            // Flags has bit value 2 set (for example Flags 2, 3 or 6), and one for any other Flags
            // value such as 0 or 1. A null ScanningMode gets its own text instead of throwing.
            sb.AppendFormat(LDevUserMsg.z(null, 0x000001c9), new object[] {
                        UserName,
                        ((UserProxySettings == null)?(LDevUserMsg.z(null, 0x000001f6)):((((int)UserProxySettings.Flags & 2) == 2) ? LDevUserMsg.z(null, 0x00000217) : LDevUserMsg.z(null, 0x00000001))),
                        OnlineCheckURI,
                        OnlineCheckInterval.ToString(),
                        OnlineCheckInterval,
                        (ScanningMode != null?ScanningMode.ToString():LDevUserMsg.z(null, 0x00000224))
            });

            return sb.ToString();
        }
	}


    /// <summary>
    /// State the agent reports back. Both members are public fields serialized in the given order,
    /// and both start at their defaults: null and false.
    /// </summary>
    [DataContract]
    public sealed class ServiceScanState
    {
        [DataMember(Order = 1)]
        public ServiceScanModeParams ScanModeParams;

        [DataMember(Order = 2)]
        public bool MasterSetNotInSync;

        public ServiceScanState() {
        }

        /// <summary>
        /// Writes the mode text, or a placeholder when ScanModeParams is null, then appends one of
        /// two texts chosen by MasterSetNotInSync.
        /// </summary>
        public override string ToString() {
            StringBuilder sb = new StringBuilder();
            if (ScanModeParams != null)
                sb.Append(ScanModeParams.ToString());
            else
                sb.Append(LDevUserMsg.z(null, 0x00000251));

            sb.Append(MasterSetNotInSync ? LDevUserMsg.z(null, 0x00000275) : LDevUserMsg.z(null, 0x0000025c));

            return sb.ToString();
        }
    }

    /// <summary>
    /// What IClientInfo.GetServiceState returns; nothing here reads a member of it.
    /// </summary>
    [DataContract]
    public sealed class ServiceState
    {
    }

    /// <summary>
    /// Marked for both binary and data-contract serialization; both write the two public fields.
    /// </summary>
    [Serializable]
    [DataContract]
    public sealed class ServiceScanModeParams
    {
        [DataMember(Order = 1)]
        public ScanningModus ScanMode;

        /// <summary>
        /// Stays 0 when Parse gets no second comma-separated part.
        /// </summary>
        [DataMember(Order = 2)]
        public int OnDemandRepeatCount;

        public ServiceScanModeParams()
        {
        }

        public override string ToString()
        {
            return string.Format(LDevUserMsg.z(null, 0x00000296), ScanMode.ToString(), OnDemandRepeatCount.ToString());
        }

        /// <summary>
        /// Reads "mode" or "mode,count" into a new instance, so it never returns null; any part
        /// after the second is ignored.
        /// </summary>
        public static ServiceScanModeParams Parse(string str){
            // Split always returns at least one element, even for an empty string, so the first
            // length check below always holds; a null str throws here instead.
            string[] arr = str.Split(new char[] { ',' });
            ServiceScanModeParams ret = new ServiceScanModeParams();

            if(1 <= arr.Length)
                ret.ScanMode = (ScanningModus) Enum.Parse(typeof(ScanningModus), arr[0]);
            if(2 <= arr.Length)
                ret.OnDemandRepeatCount = int.Parse(arr[1]);

            return ret;
        }

    }

    #endregion
}

namespace Fendavel.MInfraIS2.Info
{
    /// <summary>
    /// Identity for matching is UDN alone; IPAddress, DocumentURL and the embedded device list are
    /// the parts Merge updates.
    /// </summary>
    [Serializable]
    [DataContract]
    public sealed class CMIOB_UPnPDevice : CMIOB_VisibilityBaseOb, IDBHelper<CMIOB_UPnPDevice>
    {
        /// <summary>
        /// Chains to the parameterless constructor first, so the list and base initialization are
        /// in place before UDN is assigned.
        /// </summary>
        public CMIOB_UPnPDevice(string udn)
            : this()
        {
            UDN = udn;
        }

        /// <summary>
        /// The new EmbeddedDevices list holds a null Devices array. Deserialization skips this
        /// constructor, so a received record has only what the stream carried.
        /// </summary>
        public CMIOB_UPnPDevice()
            : base()
        {
            EmbeddedDevices = new UPnPEmbeddedDeviceList();
            _AUpnPDeviceInit();
        }

        private void _AUpnPDeviceInit() {
            // A fresh Guid on each construction means two records built for the same UDN get
            // different IDs; DBEqual compares UDN, not ID.
            ID = Guid.NewGuid();
            Typ = CMIOBObjectType.UPnPDevice;
            Description = LDevUserMsg.z(null, 0x000002a5);
            base.Visibility = Fendavel.MInfraIS2.Info.Visibility.NotInit; // basierend auf keine client exploration data vorhanden
            isSignaled = false;
        }

        [DataMember(Order = 1)]
        public string UDN { set; get; }

        [DataMember(Order = 2)]
        public String IPAddress { set; get; }
        
        [DataMember(Order = 3)]
        public string DocumentURL { set; get; }

        [DataMember(Order = 4)]
        public UPnPEmbeddedDeviceList EmbeddedDevices { set; get; }

        public override string ToString() {
            return UDN;
        }

        public override string ToExtString() {
            return string.Format(
                    LDevUserMsg.z(null, 0x000002c6),
                    UDN,
                    IPAddress,
                    DocumentURL
                );
        }
        #region IDBHelper<CMIOB_UPnPDevice> Members

        /// <summary>
        /// Uses string.CompareTo, which is culture-sensitive and case-sensitive, unlike the
        /// ordinal, case-ignoring keys of the nested types. This record's UDN must be non-null; a
        /// null source UDN never compares equal.
        /// </summary>
        public bool DBEqual(CMIOB_UPnPDevice source)
        {
            return 0 == UDN.CompareTo(source.UDN);
        }

        /// <summary>
        /// UDN is left alone because it is the match key. One counter is passed by ref through
        /// every step, so the result is the number of changes reported; the list merges below treat
        /// any nonzero result as a change.
        /// </summary>
        public int Merge(CMIOB_UPnPDevice source)
        {
            int mergeResult = 0;

            IPAddress = CMIOB_BaseOb.Merge(IPAddress, source.IPAddress, ref mergeResult);
            DocumentURL = CMIOB_BaseOb.Merge(DocumentURL, source.DocumentURL, ref mergeResult);
            // A stored list with no array takes the source's array; a source list with a null
            // array clears the stored one (see UPnPEmbeddedDeviceList.Merge).
            EmbeddedDevices = MergeList(EmbeddedDevices, source.EmbeddedDevices, ref mergeResult);
            // Runs last with the same counter, so whatever the base-class step adds is included in
            // the returned total.
            MergeWithoutLastModifiedTrigger(source, ref mergeResult);
            return mergeResult;
        }
        #endregion

        /// <summary>
        /// Three outcomes. prefer not null: fallback is merged into it and the counter rises by 1
        /// if anything changed. prefer null and fallback set: fallback itself is returned and
        /// counts 1. Both null: null is returned with no count.
        /// </summary>
        private UPnPEmbeddedDeviceList MergeList(UPnPEmbeddedDeviceList prefer, UPnPEmbeddedDeviceList fallback, ref int mergResult)
        {
            if (prefer != null)
            {
                if (prefer.Merge(fallback))
                    ++mergResult;
                return prefer;
            }
            else
            {
                if (fallback != null)
                {
                    ++mergResult;
                    return fallback;
                }
                return fallback;
            }
        }

        /// <summary>
        /// The Conditional attribute removes every call to these three methods unless
        /// SHOWMERGEREASON is defined at compile time.
        /// </summary>
        [Conditional("SHOWMERGEREASON")]
        private void ShowMergeBegin()
        {
        }

        [Conditional("SHOWMERGEREASON")]
        private void ShowMergeReason(int mergeResult, string key)
        {
        }

        [Conditional("SHOWMERGEREASON")]
        private void ShowMergeEnd()
        {
        }

        public override void DBInit()
        {
            base.DBInit();
        }
    }

    /// <summary>
    /// A wrapper around an array, so "no array" (Devices null) and "empty array" are different
    /// states and merge differently.
    /// </summary>
    [Serializable]
    [DataContract]
    public sealed class UPnPEmbeddedDeviceList
    {
        [DataMember(Order = 1)]
        public UPnPEmbeddedDevice[] Devices { set; get; }

        public UPnPEmbeddedDeviceList()
        {
            Devices = null;
        }

        public override string ToString()
        {
            if (Devices != null)
                return LDevUserMsg.z(null, 0x000002e3) + Devices.Length.ToString() + LDevUserMsg.z(null, 0x00000001);
            return LDevUserMsg.z(null, 0x000002e6);
        }

        /// <summary>
        /// Returns true when Devices changed. A null source, or a source whose array is null,
        /// clears Devices. A null Devices adopts the source array by reference. Otherwise the
        /// stored and source arrays are reconciled item by item.
        /// </summary>
        public bool Merge(UPnPEmbeddedDeviceList source)
        {
            bool ret = false;
            if (source != null)
            {
                if (source.Devices == null)
                {
                    // A change is reported only when there was an array to clear.
                    if (Devices != null)
                    {
                        Devices = source.Devices;
                        ret = true;
                    }
                }
                else
                {
                    // case null
                    if (Devices == null)
                    {
                        if (source.Devices != null)
                        {
                            // From here the two lists share one array, so a later change to an
                            // element shows in both.
                            Devices = source.Devices;
                            ret = true;
                        }
                        return ret;
                    }


                    // case both not null
                    // merge arrays - 
                    List<UPnPEmbeddedDevice> added = new List<UPnPEmbeddedDevice>();
                    // Holds only the latest item's result; ret is what collects "any item
                    // changed".
                    int mergeResult = 0;

                    // First pass: each stored device is merged with the first source device that
                    // has the same DeviceTypeURI and is kept. A stored device with no match in the
                    // source is not added to the result, so it is removed.
                    foreach (UPnPEmbeddedDevice src in Devices)
                    {
                        foreach (UPnPEmbeddedDevice refce in source.Devices)
                        {
                            if (src.DBEqual(refce))
                            {
                                mergeResult = src.Merge(refce);
                                if (mergeResult != 0)
                                    ret = true;
                                added.Add(src);
                                // Only the first matching source item is merged into a stored
                                // device; a later duplicate in the source finds a match in the
                                // second pass and is not added.
                                break;
                            }
                        }
                    }
                    // A dropped stored device is a change too.
                    if (added.Count != Devices.Length)
                        ret = true;
                    //hinzufügen der nicht ermergten, weil nicht vorhanden
                    foreach (UPnPEmbeddedDevice refce in source.Devices)
                    {
                        // The search runs over the unchanged stored array, because Devices is
                        // replaced only after both passes. Duplicate stored devices are each
                        // merged with the same source item and all kept.
                        bool found = false;
                        foreach (UPnPEmbeddedDevice dbItem in Devices)
                        {
                            if (refce.DBEqual(dbItem))
                            {
                                found = true;
                                break;
                            }
                        }
                        if (!found)
                        {
                            added.Add(refce);
                            ret = true;
                        }
                    }

                    // Example: stored [A, B] and source [B', C] give [B merged with B', C], and A
                    // is dropped. The result is true because C was added, even if B's merge
                    // changed nothing.
                    Devices = added.ToArray();
                }
            }
            else
            {
                // A null source list clears the array and reports a change only if one existed.
                if (Devices != null)
                {
                    Devices = null;
                    ret = true;
                }
            }
            return ret;
        }
    }

    /// <summary>
    /// Matched by DeviceTypeURI, which is never changed by Merge; every other member is merged
    /// field by field or list by list.
    /// </summary>
    [Serializable]
    [DataContract]
    public sealed class UPnPEmbeddedDevice : IDBHelper<UPnPEmbeddedDevice>
    {
        public UPnPEmbeddedDevice()
        {
            
        }

        // keine Aufnahme der deviceList, da dieses in eigene UpnP Objekte wandert
        // device properties

        [DataMember(Order = 1)]
        public String DeviceTypeURI { set; get; }
        
        [DataMember(Order = 2)]
        public String FriendlyName { set; get; }

        [DataMember(Order = 3)]
        public bool IsRootDevice { set; get; }

        [DataMember(Order = 4)]
        public bool HasChildren { set; get; }

        [DataMember(Order = 5)]
        public String RootFriendlyName { set; get; }

        [DataMember(Order = 6)]
        public String ParentFriendlyName { set; get; }


        // aus ModelDescription wird DeviceDescr gemacht und nicht Sdk.ModelDescription, aus Kompatibilitätsgründen jedoch Property angelegt
        // manufacturer information:

        [DataMember(Order = 7)]
        public String ManufacturerName { set; get; }

        [DataMember(Order = 8)]
        public String ManufacturerURL { set; get; }

        // model information: * optionals if further information required
        [DataMember(Order = 9)]
        public string ModelName { set; get; }

        [DataMember(Order = 10)]
        public String ModelNumber { set; get; }

        [DataMember(Order = 11)]
        public string ModelURL { set; get; }    // *

        [DataMember(Order = 12)]
        public String PresentationURL { set; get; } // *

        // product/serial number information: *
        [DataMember(Order = 13)]
        public String SerialNumber { set; get; }

        [DataMember(Order = 14)]
        public String ProductCode { set; get; }

        [DataMember(Order = 15)]
        public string DeviceDescr { set; get; }

        /// <summary>
        /// Not a DataMember, so it adds nothing to the serialized form; reads and writes go
        /// straight to DeviceDescr.
        /// </summary>
        public string ModelDescription { set { DeviceDescr = value; } get{return DeviceDescr;}}


        [DataMember(Order = 16)]
        public UPnPIconList IconList{set;get;}

        [DataMember(Order = 17)]
        public UPnPServiceList Services { set; get; }

        [DataMember(Order = 18)]
        public DLNADeviceDocList DLNADeviceDocs { set; get; }

        /// <summary>
        /// Handed to CMIOB_BaseOb.Merge as one value in Merge rather than being matched item by
        /// item like the list members.
        /// </summary>
        [DataMember(Order = 19)]
        public string[] DLNACapabilities { set; get; }


        /// <summary>
        /// Builds one multi-part text. The service and DLNA lists get a placeholder when null,
        /// capabilities show only their count, and IconList is not included.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            
            sb.Append(LDevUserMsg.z(null, 0x000002f9)+DeviceTypeURI)
                .Append(Environment.NewLine);
            sb.Append(LDevUserMsg.z(null, 0x00000306)+FriendlyName)
                .Append(LDevUserMsg.z(null, 0x00000315)+IsRootDevice.ToString())
                .Append(LDevUserMsg.z(null, 0x00000324)+HasChildren.ToString())
                .Append(LDevUserMsg.z(null, 0x0000033b)+RootFriendlyName)
                .Append(LDevUserMsg.z(null, 0x00000352)+ParentFriendlyName)

                .Append(LDevUserMsg.z(null, 0x00000365)+ManufacturerName)
                .Append(LDevUserMsg.z(null, 0x00000384)+ManufacturerURL)
                .Append(Environment.NewLine)

                .Append(LDevUserMsg.z(null, 0x000003a9)+ModelName)
                .Append(LDevUserMsg.z(null, 0x000003ba)+ModelNumber)
                .Append(LDevUserMsg.z(null, 0x000003d7)+ModelURL)
                .Append(LDevUserMsg.z(null, 0x000003ee)+PresentationURL)

                .Append(LDevUserMsg.z(null, 0x00000413)+SerialNumber)

                .Append(LDevUserMsg.z(null, 0x00000432)+ProductCode)

                .Append(LDevUserMsg.z(null, 0x00000441)+DeviceDescr)
                .Append(LDevUserMsg.z(null, 0x00000452)+ (Services != null ? Services.ToString() : LDevUserMsg.z(null, 0x0000002c)))
                .Append(LDevUserMsg.z(null, 0x00000469)+ (DLNADeviceDocs != null ? DLNADeviceDocs.ToString() : LDevUserMsg.z(null, 0x0000002c)))
                .Append(LDevUserMsg.z(null, 0x00000484)+ (DLNACapabilities != null ? LDevUserMsg.z(null, 0x000002e3)+DLNACapabilities.Length : LDevUserMsg.z(null, 0x0000002c)));
             
            return sb.ToString();
        }

        #region IDBHelper<UPnPEmbeddedDevice> Members

        /// <summary>
        /// Two null URIs count as equal, so two devices that both lack a type match each other.
        /// Otherwise the comparison is ordinal and ignores case: "urn:X:device:A:1" matches
        /// "URN:x:DEVICE:a:1".
        /// </summary>
        public bool DBEqual(UPnPEmbeddedDevice source)
        {
            if (this.DeviceTypeURI == null && source.DeviceTypeURI == null)
                return true;
            if (this.DeviceTypeURI != null && source.DeviceTypeURI == null)
                return false;
            if(this.DeviceTypeURI == null && source.DeviceTypeURI != null)
            return false;

            return this.DeviceTypeURI.Equals(source.DeviceTypeURI, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Each field adds to the same counter by ref, and the total returned is what the owning
        /// list tests against zero.
        /// </summary>
        public int Merge(UPnPEmbeddedDevice source)
        {
            int mergeResult = 0;
            FriendlyName = CMIOB_BaseOb.Merge(FriendlyName, source.FriendlyName, ref mergeResult);
            IsRootDevice = CMIOB_BaseOb.Merge(IsRootDevice, source.IsRootDevice, ref mergeResult);
            HasChildren = CMIOB_BaseOb.Merge(HasChildren, source.HasChildren, ref mergeResult);
            RootFriendlyName = CMIOB_BaseOb.Merge(RootFriendlyName, source.RootFriendlyName, ref mergeResult);
            ParentFriendlyName = CMIOB_BaseOb.Merge(ParentFriendlyName, source.ParentFriendlyName, ref mergeResult);
            ManufacturerName = CMIOB_BaseOb.Merge(ManufacturerName, source.ManufacturerName, ref mergeResult);
            ManufacturerURL = CMIOB_BaseOb.Merge(ManufacturerURL, source.ManufacturerURL, ref mergeResult);
            ModelName = CMIOB_BaseOb.Merge(ModelName, source.ModelName, ref mergeResult);
            ModelNumber = CMIOB_BaseOb.Merge(ModelNumber, source.ModelNumber, ref mergeResult);
            ModelURL = CMIOB_BaseOb.Merge(ModelURL, source.ModelURL, ref mergeResult);
            PresentationURL = CMIOB_BaseOb.Merge(PresentationURL, source.PresentationURL, ref mergeResult);
            SerialNumber = CMIOB_BaseOb.Merge(SerialNumber, source.SerialNumber, ref mergeResult);
            ProductCode = CMIOB_BaseOb.Merge(ProductCode, source.ProductCode, ref mergeResult);
            DeviceDescr = CMIOB_BaseOb.Merge(DeviceDescr, source.DeviceDescr, ref mergeResult);
            // The three overloads of MergeList share the same logic and are chosen by argument
            // type.
            IconList = MergeList(IconList, source.IconList, ref mergeResult);
            Services = MergeList(Services, source.Services, ref mergeResult);
            DLNADeviceDocs = MergeList(DLNADeviceDocs, source.DLNADeviceDocs, ref mergeResult);
            DLNACapabilities = CMIOB_BaseOb.Merge(DLNACapabilities, source.DLNACapabilities, ref mergeResult);

            return mergeResult;
        }

        /// <summary>
        /// A null prefer adopts fallback by reference and counts 1. A non-null prefer merges
        /// fallback in place and counts 1 only if that merge reported a change. Both null return
        /// null with no count.
        /// </summary>
        private UPnPServiceList MergeList(UPnPServiceList prefer, UPnPServiceList fallback, ref int mergResult)
        {
            if (prefer != null)
            {
                if (prefer.Merge(fallback))
                    ++mergResult;
                return prefer;
            }
            else
            {
                if (fallback != null)
                {
                    prefer = fallback;
                    ++mergResult;
                }
            }
            return prefer;
        }

        private UPnPIconList MergeList(UPnPIconList prefer, UPnPIconList fallback, ref int mergResult)
        {
            if (prefer != null)
            {
                if (prefer.Merge(fallback))
                    ++mergResult;
                return prefer;
            }
            else
            {
                if (fallback != null)
                {
                    prefer = fallback;
                    ++mergResult;
                }
            }
            return prefer;
        }


        private DLNADeviceDocList MergeList(DLNADeviceDocList prefer, DLNADeviceDocList fallback, ref int mergResult)
        {
            if (prefer != null)
            {
                if (prefer.Merge(fallback))
                    ++mergResult;
                return prefer;
            }
            else
            {
                if (fallback != null)
                {
                    prefer = fallback;
                    ++mergResult;
                }
            }
            return prefer;
        }
        #endregion
    }

    /// <summary>
    /// Same null-versus-empty distinction as the embedded device list: a null Services array and an
    /// empty array are different states.
    /// </summary>
    [Serializable]
    [DataContract]
    public sealed class UPnPServiceList
    {
        [DataMember(Order = 1)]
        public UPnPService[] Services { set; get; }

        public UPnPServiceList()
        {
            Services = null;
        }

        /// <summary>
        /// Writes the count and then each service's Id; a null entry gets its own text instead of
        /// throwing.
        /// </summary>
        public override string ToString()
        {
            if (Services != null)
            {
                StringBuilder sb = new StringBuilder();
                sb.Append(LDevUserMsg.z(null, 0x000002e3) + Services.Length.ToString());
                foreach (UPnPService service in Services)
                {
                    if (service != null)
                        sb.Append(LDevUserMsg.z(null, 0x00000499) + service.Id);                    
                    else
                        sb.Append(LDevUserMsg.z(null, 0x0000049e));
                }
                return sb.ToString();
            }
            return LDevUserMsg.z(null, 0x000002e6);
        }

        /// <summary>
        /// Same rules as the embedded device merge, keyed by service Id. Stored services missing
        /// from the source are dropped, and new source services are appended after the kept ones in
        /// source order.
        /// </summary>
        public bool Merge(UPnPServiceList source)
        {
            bool ret = false;
            if (source != null)
            {
                if (source.Services == null)
                {
                    if (Services != null)
                    {
                        Services = source.Services;
                        ret = true;
                    }
                }
                else
                {
                    // case null
                    if (Services == null)
                    {
                        if (source.Services != null)
                        {
                            Services = source.Services;
                            ret = true;
                        }
                        return ret;
                    }

                    // case both not null
                    // merge arrays - 
                    List<UPnPService> added = new List<UPnPService>();
                    int mergeResult = 0;
                    foreach (UPnPService src in Services)
                    {
                        foreach (UPnPService refce in source.Services)
                        {
                            if (src.DBEqual(refce))
                            {
                                // Only the first source service with the same Id is merged into
                                // each stored one.
                                mergeResult = src.Merge(refce);
                                if (mergeResult != 0)
                                    ret = true;
                                added.Add(src);
                                break;
                            }
                        }
                    }
                    // A dropped stored service is a change too.
                    if (added.Count != Services.Length)
                        ret = true;
                    //hinzufügen der nicht ermergten, weil nicht vorhanden
                    foreach (UPnPService refce in source.Services)
                    {
                        bool found = false;
                        // Searches the original stored array, so a source service already matched
                        // in the first pass is not added twice.
                        foreach (UPnPService dbItem in Services)
                        {
                            if (refce.DBEqual(dbItem))
                            {
                                found = true;
                                break;
                            }
                        }
                        if (!found)
                        {
                            added.Add(refce);
                            ret = true;
                        }
                    }
                    
                    // Example: stored [s1, s2] and source [s2'] give [s2 merged with s2']. The
                    // result is true because s1 was dropped.
                    Services = added.ToArray();
                }
            }
            else
            {
                if (Services != null)
                {
                    Services = null;
                    ret = true;
                }
            }
            return ret;
        }
       
    }

    /// <summary>
    /// Id is the match key and is never merged; the other four strings are merged field by field.
    /// </summary>
    [Serializable]
    [DataContract]
    public sealed class UPnPService : IDBHelper<UPnPService>
    {
        // Überstand aus Sdk.20120309
        [DataMember(Order = 1)]
        public String Id { set; get; }
        
        [DataMember(Order = 2)]
        public String ServiceTypeIdentifier { set; get; }

        [DataMember(Order = 3)]
        public String SCPDURL { set; get; }

        [DataMember(Order = 4)]
        public String ControlURL { set; get; }

        [DataMember(Order = 5)]
        public String EventSubURL { set; get; }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();

            sb.Append(LDevUserMsg.z(null, 0x000004af)+Id)
                .Append(LDevUserMsg.z(null, 0x000004b8)+ServiceTypeIdentifier)
                .Append(LDevUserMsg.z(null, 0x000004cb)+SCPDURL)
                .Append(LDevUserMsg.z(null, 0x000004e0)+ControlURL)
                .Append(LDevUserMsg.z(null, 0x000004fb)+EventSubURL)
                ;

            return sb.ToString();
        }

        #region IDBHelper<UPnPService> Members

        /// <summary>
        /// Null Ids on both sides match; otherwise the comparison is ordinal and ignores case, so
        /// "urn:upnp-org:serviceId:X" equals "URN:UPNP-ORG:SERVICEID:x".
        /// </summary>
        public bool DBEqual(UPnPService source)
        {
            if ((this.Id == null && source.Id == null)) return true;
            if (this.Id != null && source.Id == null) return false;
            if (this.Id == null && source.Id != null) return false;
            return this.Id.Equals(source.Id, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Each CMIOB_BaseOb.Merge call adds to one counter by ref, so the result is the sum over
        /// the four fields, and zero means nothing was reported.
        /// </summary>
        public int Merge(UPnPService source)
        {
            int mergeResult = 0;

            ServiceTypeIdentifier = CMIOB_BaseOb.Merge(ServiceTypeIdentifier, source.ServiceTypeIdentifier, ref mergeResult);
            SCPDURL = CMIOB_BaseOb.Merge(SCPDURL, source.SCPDURL, ref mergeResult);
            ControlURL = CMIOB_BaseOb.Merge(ControlURL, source.ControlURL, ref mergeResult);
            EventSubURL = CMIOB_BaseOb.Merge(EventSubURL, source.EventSubURL, ref mergeResult);
  
            return mergeResult;
        }

        #endregion
    }

    /// <summary>
    /// The icon array follows the same null-versus-empty rules and merge pattern as the service and
    /// device lists; matching and per-icon merging come from UPnPIcon.DBEqual and UPnPIcon.Merge.
    /// </summary>
    [Serializable]
    [DataContract]
    public sealed class UPnPIconList
    {
        [DataMember(Order=1)]
        public UPnPIcon[] Icons{set;get;}

        public UPnPIconList()
        {
            Icons = null;
        }
        /// <summary>
        /// Shows only the number of icons, not their details.
        /// </summary>
        public override string ToString()
        {
            if (Icons != null)
            {
                StringBuilder sb = new StringBuilder();
                sb.Append(LDevUserMsg.z(null, 0x000002e3) + Icons.Length.ToString());
                return sb.ToString();
            }
            return LDevUserMsg.z(null, 0x000002e6);
        }

        /// <summary>
        /// Returns true when Icons changed: cleared by a null source or a null source array,
        /// adopted when the stored array is null, or reconciled item by item when both exist.
        /// </summary>
        public bool Merge(UPnPIconList source)
        {
            bool ret = false;
            if (source != null)
            {
                if (source.Icons == null)
                {
                    if (Icons != null)
                    {
                        Icons = source.Icons;
                        ret = true;
                    }
                }
                else
                {
                    // case null
                    if (Icons == null)
                    {
                        if (source.Icons != null)
                        {
                            Icons = source.Icons;
                            ret = true;
                        }
                        return ret;
                    }

                    // case both not null
                    // merge arrays - 
                    List<UPnPIcon>  added = new List<UPnPIcon>();
                    int mergeResult = 0;
                    foreach (UPnPIcon src in Icons)
                    {
                        // Each stored icon is merged with the first equal source icon; unmatched
                        // stored icons are left out of the result.
                        foreach (UPnPIcon refce in source.Icons)
                        {
                            if (src.DBEqual(refce))
                            {
                                mergeResult = src.Merge(refce);
                                if (mergeResult != 0)
                                    ret = true;
                                added.Add(src);
                                break;
                            }
                        }
                    }
                    // A dropped stored icon is a change too.
                    if (added.Count != Icons.Length)
                        ret = true;
                    //hinzufügen der nicht ermergten, weil nicht vorhanden
                    foreach (UPnPIcon refce in source.Icons)
                    {
                        bool found = false;
                        // The search runs over the stored array as it was before this merge, since
                        // Icons is reassigned only afterwards.
                        foreach (UPnPIcon dbItem in Icons)
                        {
                            if (refce.DBEqual(dbItem))
                            {
                                found = true;
                                break;
                            }
                        }
                        if (!found)
                        {
                            added.Add(refce);
                            ret = true;
                        }
                    }
                    
                    // The result lists matched stored icons first, in stored order, then new
                    // source icons, in source order.
                    Icons = added.ToArray();
                }
            }
            else
            {
                if (Icons != null)
                {
                    Icons = null;
                    ret = true;
                }
            }
            return ret;
        }
    }
}
