/*
 * Defines serializable data contracts for inventory records, together with the logic that merges a
 * newer copy into a stored one. Each merge takes a target and a source. When both exist, the
 * target object is kept; a null target adopts the source reference, and a null source turns the
 * result into null. Field-level merges pass every field through CMIOB_BaseOb.Merge into a local
 * counter and report a change only when that counter ends above zero. List merges pair entries by
 * a key (share name, PLC MAC or UDN), merge each pair in place, keep only the matched target
 * entries and append unmatched source entries. NBShareList also keeps a hash text of its shares
 * and guards its three share fields with its own lock object.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.Security.Cryptography;
using System.Net;

using Fendavel.MSystemHlp.DTAG;

namespace Fendavel.MInfraIS2.Info
{
    #region NBShareList  three NetBios device informations
    /// <summary>
    /// Represents a network device.
    /// This class is used as data contract to send network device information.
    /// 
    /// Die NBShareList-Klasse liefert drei Informationen auf einem Geraet
    /// 
    /// - Einen Zugriff auf SharesEx[] NBShares im NetBios Netzwerk. 
    ///     Dies gibt die Moeglichkeit Zugriff auf ein Geraet suchenb
    /// 
    /// - 'SharesHash' soll die Registry DB fuer diese Geraete entlasten. 
    ///  Ist der Inhalt von NBShareList identisch erforderliche alle erforderliche Zuriffe 
    ///  per NetBios znicht mehr. 
    ///  Der Vergeich selbst ist einfach zu behandeln da nur ein String verglichen wird.
    /// </summary>
    [Serializable]
    [DataContract]
    public sealed class NBShareList : IComparable
    {

        /// <summary>
        /// Lock object behind SyncRoot, used by the constructor, DBInit and Merge. It is not a data
        /// member, and deserialization skips constructors and field initializers, so a received
        /// copy starts with null here and gets a new object on first access.
        /// </summary>
        object _SyncRoot = null;
        /// <summary>
        /// Create and initialize the NBShareList
        /// </summary>
        public NBShareList()
        {
            // Both share arrays start null, a state that Merge fills by adopting the source array.
            lock (SyncRoot)
            {
                this.Shares = null;
                this.SharesEx = null;
            }
        }
        /// <summary>
        /// Builds the text stored in SharesHash by passing the concatenation from
        /// SharesExToStringFull to CMIOB_IPMac.ComputeMD5Hash. A change in any share's full text,
        /// or in the order of the shares, alters the input. A null array hashes the empty string.
        /// </summary>
        public static string GenerateShareHash(NBShare[] nbSharesEx)
        {
            string sSharesAll = SharesExToStringFull(nbSharesEx);
            return CMIOB_IPMac.ComputeMD5Hash(sSharesAll);
        }
        /// <summary>
        /// Plain share names. After two filled lists are merged, this is rebuilt from the merged
        /// SharesEx, so both arrays have the same order and length.
        /// </summary>
        [DataMember(Order = 1)]
        public string[] Shares { get; set; }
        /// <summary>
        /// DBInit drops both share arrays when this is null or empty, so stored shares survive
        /// loading only together with a hash.
        /// </summary>
        [DataMember(Order = 2)]
        public string SharesHash { get; set; }
        /// <summary>
        /// Detailed shares, paired with another list's shares by Name during Merge.
        /// </summary>
        [DataMember(Order = 3)]
        public NBShare[] SharesEx { get; set; }

        /// <summary>
        /// Summarizes the plain Shares names, not SharesEx. For example, "Public" and
        /// "VeryLongShareName" give "Shares 2 ShareNames: Public; VeryLongSh..".
        /// </summary>
        public override string ToString()
        {
            if (this.Shares != null)
                return "Shares " + this.Shares.Length.ToString() + " ShareNames: " + SharesToStringShort(this.Shares);
            else
                return "Shares empty";
        }

        /// <summary>
        /// Builds short text over share objects. Each name is cut to its first 10 characters plus
        /// "..", and null entries or empty names show as "-null- ". "; " separates entries but does
        /// not follow the last one, and a null array yields the empty string.
        /// </summary>
        public string SharesToStringShort(NBShare[] SharesEx)
        {
            StringBuilder sbrShares = new StringBuilder();
            string sShares = string.Empty;
            if (SharesEx != null)
            {
                for (int i = 0; i < SharesEx.Length; i++)
                {
                    if (SharesEx[i] == null || string.IsNullOrEmpty(SharesEx[i].Name))
                        sbrShares.Append("-null- ");
                    else
                    {
                        // Names of exactly 10 characters stay whole; only 11 or more characters
                        // are cut.
                        if (SharesEx[i].Name.Length > 10)
                        {
                            sbrShares.Append(SharesEx[i].Name.Substring(0, 10));
                            sbrShares.Append("..");
                        }
                        else
                            sbrShares.Append(SharesEx[i].Name);
                    }
                    if (i < (SharesEx.Length - 1))
                        sbrShares.Append("; ");
                }
                sShares = sbrShares.ToString();
            }
            return sShares;
        }

        /// <summary>
        /// Applies the same shortening as the NBShare[] overload to raw names; ToString uses this
        /// overload.
        /// </summary>
        public string SharesToStringShort(string[] Shares)
        {
            StringBuilder sbrShares = new StringBuilder();
            string sShares = string.Empty;
            if (Shares != null)
            {
                for (int i = 0; i < Shares.Length; i++)
                {
                    if (Shares[i] != null && Shares[i].Length > 0)
                    {
                        if (Shares[i].Length > 10)
                        {
                            sbrShares.Append(Shares[i].Substring(0, 10));
                            sbrShares.Append("..");
                        }
                        else
                            sbrShares.Append(Shares[i]);
                    }
                    else
                    {
                        sbrShares.Append("-null- ");
                    }

                    if (i < (Shares.Length - 1))
                        sbrShares.Append("; ");
                }
                sShares = sbrShares.ToString();
            }
            return sShares;
        }
        /// <summary>
        /// Produces the full text used for the hash and for ordering. Each entry's ToFullString is
        /// appended back to back with no separator, and null entries appear as "-null- ".
        /// </summary>
        public static string SharesExToStringFull(NBShare[] SharesEx)
        {
            StringBuilder sbrShares = new StringBuilder();
            string sShares = string.Empty;
            if (SharesEx != null)
            {
                for (int i = 0; i < SharesEx.Length; i++)
                {
                    if (SharesEx[i] == null)
                        sbrShares.Append("-null- ");
                    else
                        sbrShares.Append(SharesEx[i].ToFullString());
                }
                sShares = sbrShares.ToString();
            }
            return sShares;
        }

        #region IComparable Members

        /// <summary>
        /// Orders lists by their full SharesEx text using string.CompareTo, which compares under
        /// the current culture. Anything that is not an NBShareList, including null, returns 1, so
        /// this instance sorts after it. Shares and SharesHash play no part.
        /// </summary>
        int IComparable.CompareTo(object obj)
        {
            NBShareList with = obj as NBShareList;
            if (with == null)
            {
                return 1;
            }
            return NBShareList.SharesExToStringFull(this.SharesEx).CompareTo(NBShareList.SharesExToStringFull(with.SharesEx));
        }
        #endregion
        /// <summary>
        /// A list without a hash has both share arrays cleared, while SharesHash itself stays
        /// empty. A list with any hash text is left as it is; the hash is not checked against
        /// SharesEx here.
        /// </summary>
        public void DBInit()
        {
            lock (this.SyncRoot)
            {
                if (string.IsNullOrEmpty(this.SharesHash))
                {
                    // alle Daten löschen wenn der Hash leer 
                    this.Shares = null;
                    this.SharesEx = null;
                }
            }// lock
        }
        #region MergeNBShareList(target, source, ref ChangesBitMask)
        /// <summary>
        /// Merges a newly read list into a stored one. The caller must use the returned reference,
        /// because the target may be replaced by the source or by null. Each call adds at most one
        /// to ChangesBitMask, however many shares changed. Example: a null stored list and a new
        /// list with two seen shares return the new list, with both shares flagged
        /// LastChangeToDetected and the counter raised by one.
        /// </summary>
        public static NBShareList MergeNBShareList(NBShareList target, NBShareList source, ref int ChangesBitMask)
        {
            if (target == null)
            {
                if (source != null)
                {
                    // Adopts the source object itself, so both references now point to the same
                    // list.
                    target = source;
                    // an act source on target was changing from null to nonnull
                    if (target.SharesEx != null)
                    {
                        foreach (NBShare nbShare in target.SharesEx)
                        {
                            // Each seen share gets its last-seen time as its detection time.
                            // Changes is overwritten with that single flag, so earlier flags are
                            // dropped.
                            if (!nbShare.IsSeen) continue;
                            nbShare.LastChangeToDetected = nbShare.LastSeenDateTime;
                            nbShare.Changes = NBShareChangeFlags.LastChangeToDetected;
                        }
                        target.Shares = source.Shares;
                        // The hash is recomputed from the shares rather than taken from the
                        // source. When SharesEx is null, the source's own hash stays.
                        target.SharesHash = GenerateShareHash(target.SharesEx);
                    }
                    ChangesBitMask += 1;
                }
            }
            else
            {
                // A null source removes the stored list, so the return value becomes null. When
                // both lists exist, the instance Merge decides whether one change is counted.
                if (source == null)
                {
                    // an act source on target is changing from nonnull to null
                    target = source;
                    ChangesBitMask += 1;
                }
                else if (target.Merge(source))
                {
                    // an act source on target was changing
                    ChangesBitMask += 1;
                }
            }
            return target;
        }
        #endregion
        #region MergeNBPrinter(target, source, ref ChangesBitMask)
        /// <summary>
        /// Only forwards to MergeNBShareList, so printer lists follow the same merge rules as share
        /// lists.
        /// </summary>
        public static NBShareList MergeNBPrinter(NBShareList target, NBShareList source, ref int ChangesBitMask)
        {
            return NBShareList.MergeNBShareList(target, source, ref ChangesBitMask);
        }
        #endregion
        /// <summary>
        /// Diese Synch-Root ist verantwortlich für die Synchronisierung der NBShares von und nach DB
        /// </summary>
        public object SyncRoot
        {
            get
            {
                if (_SyncRoot == null)
                    System.Threading.Interlocked.CompareExchange(ref _SyncRoot, new object(), null);
                return _SyncRoot;
            }
        }

        /// <summary>
        /// Merges source into this instance under this instance's lock (the source is not locked)
        /// and returns true when anything changed. source must be non-null, which MergeNBShareList
        /// ensures. If the source has no shares, this list is emptied; if only the source has
        /// shares, its array is adopted; if both have shares, the lists are joined by share name.
        /// </summary>
        bool Merge(NBShareList source)
        {
            bool RetVal = false;
            lock (this.SyncRoot)
            {
                // This list is emptied only if it had shares. Shares and SharesHash are copied
                // from the source as they are, not recomputed.
                if (source.SharesEx == null)
                {
                    if (this.SharesEx != null)
                    {
                        this.SharesEx = source.SharesEx;
                        this.Shares = source.Shares;
                        this.SharesHash = source.SharesHash;
                        RetVal = true;
                    }
                }
                else if ((source.SharesEx != null) && (this.SharesEx == null))
                {
                    // take all NBShares from source if target.SharesEx==null
                    this.SharesEx = source.SharesEx;
                    // Applies the same stamping as MergeNBShareList: seen shares get their
                    // last-seen time as detection time, and Changes is set to that flag alone.
                    foreach (NBShare nbShare in this.SharesEx)
                    {
                        if (!nbShare.IsSeen) continue;
                        nbShare.LastChangeToDetected = nbShare.LastSeenDateTime;
                        nbShare.Changes = NBShareChangeFlags.LastChangeToDetected;
                    }
                    this.Shares = source.Shares;
                    this.SharesHash = GenerateShareHash(this.SharesEx);
                    RetVal = true;
                }
                else if ((source.SharesEx != null) || (this.SharesEx != null))
                {
                    //Merge teil:
                    List<NBShare> merged = new List<NBShare>();
                    // Collects names in the same order as merged, so that Shares lines up with
                    // SharesEx.
                    List<string> str = new List<string>();
                    // Local counter handed to NBShare.Merge and then discarded; only that method's
                    // bool result decides RetVal.
                    int ChangesBitMask_NBX = 0;

                    // The first pass keeps the target shares that have a same-named share in the
                    // source, in target order, and merges each with the first such source share.
                    // Target shares missing from the source are left out of the result. The ==
                    // comparison is ordinal and case-sensitive and treats two null names as equal.
                    foreach (NBShare Tsh in this.SharesEx)
                    {
                        foreach (NBShare Ssh in source.SharesEx)
                        {
                            if (Tsh.Name == Ssh.Name)
                            {
                                bool bChanged = Tsh.Merge(Ssh, ref ChangesBitMask_NBX);
                                if (bChanged) 
                                    RetVal = true;
                                // The target object is kept, so other references to it see the
                                // merged values.
                                merged.Add(Tsh);
                                str.Add(Tsh.Name);
                                break;
                            }
                        }
                    }
                    // A dropped target share is a change too.
                    if (merged.Count != this.SharesEx.Length)
                        RetVal = true;

                    // The second pass appends source shares whose name occurs nowhere in the
                    // target, in source order, and stamps the seen ones as newly detected.
                    // Example: target [A, B] and source [B, C] give SharesEx [B (merged), C] and
                    // Shares ["B", "C"].
                    foreach (NBShare Ssh in source.SharesEx)
                    {
                        bool bFound = false;
                        foreach (NBShare Tsh in this.SharesEx)
                        {
                            if (Ssh.Name == Tsh.Name)
                            {
                                bFound = true;
                                break;
                            }
                        }
                        if (!bFound)
                        {
                            if (Ssh.IsSeen)
                            {
                                Ssh.LastChangeToDetected = Ssh.LastSeenDateTime;
                                Ssh.Changes = NBShareChangeFlags.LastChangeToDetected;
                            }
                            merged.Add(Ssh);
                            str.Add(Ssh.Name);
                            RetVal = true;
                        }
                    }
                    // The arrays and the hash are replaced together inside the lock, so readers
                    // holding SyncRoot never see them out of step.
                    this.SharesEx = merged.ToArray();
                    this.Shares = str.ToArray();
                    this.SharesHash = GenerateShareHash(this.SharesEx);
                }
            }
            return RetVal;
        }
    } // class
    #endregion NBShareList  three NetBios device informations 
    #region HttpInfo
    /// <summary>
    /// Represents the information from a http configuration page and the 
    /// result of the request.
    /// </summary>
    [Serializable]
    [DataContract]
    public sealed class HttpInfo
    {
        public HttpInfo() { }

        [DataMember(Order = 1)]
        public HTTPDeviceType Device { get; set; }
        [DataMember(Order = 2)]
        public HttpReqResult ReqResult { get; set; }
        [DataMember(Order = 3)]
        public string StartPageTitle { get; set; }

        [DataMember(Order = 4)]
        public string StartPageContent { get; set; }
        [DataMember(Order = 5)]
        public string StartPageContentType { get; set; }
        [DataMember(Order = 5)]
        public string HttpPort { get; set; }
        [DataMember(Order = 6)]
        public bool IsSpecialDetect { get; set; }
        [DataMember(Order = 7)]
        public string SpecialType { get; set; }
        /// <summary>
        /// Produces a human-readable short string that describes a HttpInfo object.
        /// </summary>
        /// <returns>A human-readable string that represents the HttpInfo object.</returns>
        public override string ToString()
        {
            // Special detections are described by CMIOB_IPMac.HttpInfoAsSpecial instead. Otherwise
            // the device type is followed by the page title when there is one, else by the request
            // result. Example: device X with the title "Login" gives "X:  Title:[Login]", with two
            // spaces.
            if (IsSpecialDetect)
                return CMIOB_IPMac.HttpInfoAsSpecial(this).ToString();
            return this.Device.ToString() + ": " + (string.IsNullOrEmpty(this.StartPageTitle) ? this.ReqResult.ToString() : " Title:[" + this.StartPageTitle + "]");
        }

        /// <summary>
        /// Merges source into this object field by field through CMIOB_BaseOb.Merge, writing each
        /// result back to its field. A local counter collects across all eight fields and is added
        /// to the caller's ChangesBitMask only when it ends above zero, which is also when true is
        /// returned. source is read without a null check, so it must be non-null.
        /// </summary>
        public bool merge_HttpInfo(HttpInfo source, ref int ChangesBitMask)
        {
            bool bMerged = false;
            int ChangesBitMask_Self = 0;
            this.Device = CMIOB_BaseOb.Merge(this.Device, source.Device, ref ChangesBitMask_Self);
            this.ReqResult = CMIOB_BaseOb.Merge(this.ReqResult, source.ReqResult, ref ChangesBitMask_Self);
            this.StartPageTitle = CMIOB_BaseOb.Merge(this.StartPageTitle, source.StartPageTitle, ref ChangesBitMask_Self);
            this.StartPageContent = CMIOB_BaseOb.Merge(this.StartPageContent, source.StartPageContent, ref ChangesBitMask_Self);
            this.StartPageContentType = CMIOB_BaseOb.Merge(this.StartPageContentType, source.StartPageContentType, ref ChangesBitMask_Self);
            this.HttpPort = CMIOB_BaseOb.Merge(this.HttpPort, source.HttpPort, ref ChangesBitMask_Self);
            this.IsSpecialDetect = CMIOB_BaseOb.Merge(this.IsSpecialDetect, source.IsSpecialDetect, ref ChangesBitMask_Self);
            this.SpecialType = CMIOB_BaseOb.Merge(this.SpecialType, source.SpecialType, ref ChangesBitMask_Self);
            // A local count of zero or less leaves both the caller's counter and the result
            // unchanged.
            if (ChangesBitMask_Self > 0)
            {
                ChangesBitMask += ChangesBitMask_Self;
                bMerged = true;
            }//if (ChangesBitMask_Self > 0)
            return bMerged;
        }
    }
    #endregion

    #region HomePlugInfo
    /// <summary>
    /// Represents the information about a PLC device from the HomePlugComm utility. Note that
    /// this class is used as data contract to send PLC device information. The HomePlugComm
    /// utility requests the local information on the PLC device, determines the remote information
    /// and generates an instance of this class.
    /// <para>
    /// Die HomePlugInfo Klasse enthaelt alle Informationen ueber ein Powerlin Kommunikations Gaeret.
    /// Das Utility NIHomePlugComm kann die Informationen zu einem Netzwerdecontroller auslesen.
    /// Die Ergebnisse der Auswertung werden als eine Instanz dieser Klasasse zur rueck gegeben.
    /// </para>
    /// </summary>
    [Serializable]
    [System.Runtime.Serialization.DataContract]
    public sealed class HomePlugInfo
        : Fendavel.MSystemHlp.DTAG.Firmware.IFirmwareDescriptor
    {

        #region constructors
        /// <summary>
        /// Create and initialize the HomePlug info.
        /// </summary>
        public HomePlugInfo() { }
        #endregion constructors

        #region properties
        [System.Runtime.Serialization.DataMemberAttribute(Order = 1)]
        public string description { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute(Order = 2)]
        public HomePlugModel HomePlugModel { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute(Order = 3)]
        public PlcVersion PlcVersion { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute(Order = 4)]
        public PlcInfo PlcInfo { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute(Order = 5)]
        public PlcPhyRateList PlcPhyRates { get; set; }
        #endregion properties

        #region internal methods
        /// <summary>
        /// Passes two simple fields through CMIOB_BaseOb.Merge, then the three nested parts through
        /// MergeItem, all feeding one local counter. That counter is added to the caller's and
        /// turned into the return value once it is positive. When both sides have a nested part,
        /// the target's part is merged in place. source must be non-null.
        /// </summary>
        public bool Merge(HomePlugInfo source, ref int ChangesBitMask)
        {
            bool bMerged = false;
            int ChangesBitMask_Self = 0;

            this.description = CMIOB_BaseOb.Merge(this.description, source.description, ref ChangesBitMask_Self);
            this.HomePlugModel = CMIOB_BaseOb.Merge(this.HomePlugModel, source.HomePlugModel, ref ChangesBitMask_Self);

            // PlcVersion and PlcInfo add their own field counts to the shared counter, so one call
            // can raise it by several.
            this.PlcVersion = MergeItem(this.PlcVersion, source.PlcVersion, ref ChangesBitMask_Self);

            this.PlcInfo = MergeItem(this.PlcInfo, source.PlcInfo, ref ChangesBitMask_Self);

            // The rate list raises the counter by one at most, because its Merge reports only true
            // or false.
            this.PlcPhyRates = MergeItem(this.PlcPhyRates, source.PlcPhyRates, ref ChangesBitMask_Self);


            if (ChangesBitMask_Self > 0)
            {
                ChangesBitMask += ChangesBitMask_Self;
                bMerged = true;
            }//if (ChangesBitMask_Self > 0)
            return bMerged;
        }

        /// <summary>
        /// A null target adopts the source reference and counts one change. A null source clears
        /// the target and also counts one. Two nulls stay null with no change. Otherwise the target
        /// is merged in place and keeps its identity.
        /// </summary>
        private PlcVersion MergeItem(PlcVersion target, PlcVersion source, ref int ChangesBitMask)
        {
            if (target == null)
            {
                if (source != null)
                {
                    target = source;
                    ChangesBitMask += 1;
                }
            }
            else if (source == null)
            {
                target = source;
                ChangesBitMask += 1;
            }
            else
            {
                target.merge_PlcVersion(source, ref ChangesBitMask);
            }
            return target;
        }

        /// <summary>
        /// Follows the same null rules as the PlcVersion overload and delegates to merge_PlcInfo
        /// when both exist.
        /// </summary>
        private PlcInfo MergeItem(PlcInfo target, PlcInfo source, ref int ChangesBitMask)
        {
            if (target == null)
            {
                if (source != null)
                {
                    target = source;
                    ChangesBitMask += 1;
                }
            }
            else if (source == null)
            {
                target = source;
                ChangesBitMask += 1;
            }
            else
            {
                target.merge_PlcInfo(source, ref ChangesBitMask);
            }
            return target;
        }

        /// <summary>
        /// Follows the same null rules. When both exist, PlcPhyRateList.Merge is called, and a true
        /// result counts as a single change.
        /// </summary>
        private PlcPhyRateList MergeItem(PlcPhyRateList target, PlcPhyRateList source, ref int ChangesBitMask)
        {
            if (target == null)
            {
                if (source != null)
                {
                    target = source;
                    ChangesBitMask += 1;
                }
            }
            else if (source == null)
            {
                target = source;
                ChangesBitMask += 1;
            }
            else if (target.Merge(source))
            {
                ChangesBitMask += 1;
            }
            return target;
        }
        #endregion internal methods
        #region Fendavel.MSystemHlp.DTAG.Firmware.IFirmwareDescriptor
        /// <summary>
        /// Fixed product class, the same for every instance.
        /// </summary>
        string Fendavel.MSystemHlp.DTAG.Firmware.IFirmwareDescriptor.ProductClass
        {
            get
            {
                return "PowerDevices";
            }
        }

        /// <summary>
        /// Returns the mfg text from PlcInfo, or a fixed placeholder text when PlcInfo is missing.
        /// A null mfg is returned as null.
        /// </summary>
        string Fendavel.MSystemHlp.DTAG.Firmware.IFirmwareDescriptor.ModelName
        {
            get
            {
                return this.PlcInfo == null ? @"unbekannt" : this.PlcInfo.mfg;
            }
        }

        /// <summary>
        /// Returns PlcVersion.firmware, with the same placeholder rule as ModelName.
        /// </summary>
        string Fendavel.MSystemHlp.DTAG.Firmware.IFirmwareDescriptor.FirmwareVersion
        {
            get
            {
                return this.PlcVersion == null ? @"unbekannt" : this.PlcVersion.firmware;
            }
        }
        #endregion  Fendavel.MSystemHlp.DTAG.Firmware.IFirmwareDescriptor
        #region static functions

        /// <summary>
        /// Compares a usr value with one fixed text using String.Equals, which is ordinal and
        /// case-sensitive. Null or empty input returns false.
        /// </summary>
        public static bool IsTelekomSpeedportDuo100(string pLCInfo_usr)
        {
            bool bRetVal = false;
            if (!string.IsNullOrEmpty(pLCInfo_usr))
            {
                if (pLCInfo_usr.Equals("Telekom-SPEED100"))
                {
                    bRetVal = true;
                }
            }
            return bRetVal;
        }
        #endregion static functions
    }
    #endregion HomePlugInfo
    #region PlcVersion
    /// <summary>
    /// Holds the hardware and firmware texts, status and read time of a PLC device. HomePlugInfo
    /// merges it field by field, in place.
    /// </summary>
    [Serializable]
    [DataContract]
    public sealed class PlcVersion
    {
        public PlcVersion()
        {

        }
        [DataMember(Order = 1)]
        public string hardware { get; set; }
        [DataMember(Order = 2)]
        public string firmware { get; set; }
        [DataMember(Order = 3)]
        public PlcStatus status { get; set; }
        [DataMember(Order = 4)]
        public DateTime LastRead { get; set; }

        /// <summary>
        /// Produces "hardware, firmware ( status ) " with a trailing space. A null hardware or
        /// firmware adds nothing for that part; for example, null hardware gives ", fw ( status )
        /// ".
        /// </summary>
        public override string ToString()
        {
            StringBuilder sbr = new StringBuilder();
            sbr.Append(this.hardware);
            sbr.Append(", " + this.firmware);
            sbr.Append(" ( ");
            sbr.Append(this.status.ToString());
            sbr.Append(" ) ");
            return sbr.ToString();
        }
        /// <summary>
        /// Uses the same field-by-field scheme as merge_HttpInfo over four fields, with LastRead
        /// among them. The caller's counter is raised only when the local count is positive.
        /// </summary>
        public bool merge_PlcVersion(PlcVersion source, ref int ChangesBitMask)
        {
            bool bMerged = false;
            int ChangesBitMask_Self = 0;
            this.hardware = CMIOB_BaseOb.Merge(this.hardware, source.hardware, ref ChangesBitMask_Self);
            this.firmware = CMIOB_BaseOb.Merge(this.firmware, source.firmware, ref ChangesBitMask_Self);
            this.status = CMIOB_BaseOb.Merge(this.status, source.status, ref ChangesBitMask_Self);
            this.LastRead = CMIOB_BaseOb.Merge(this.LastRead, source.LastRead, ref ChangesBitMask_Self);
            if (ChangesBitMask_Self > 0)
            {
                ChangesBitMask += ChangesBitMask_Self;
                bMerged = true;
            }//if (ChangesBitMask_Self > 0)
            return bMerged;
        }
    }
    #endregion
    #region PlcInfo
    /// <summary>
    /// Holds device parameter texts read from a PLC device, plus their read time. Only mfg is used
    /// elsewhere in this code, as the firmware descriptor's model name.
    /// </summary>
    [Serializable]
    [DataContract]
    public sealed class PlcInfo
    {
        public PlcInfo()
        {

        }
        [DataMember(Order = 1)]
        public string pib_version { get; set; }
        [DataMember(Order = 2)]
        public string dak { get; set; }
        [DataMember(Order = 3)]
        public string mfg { get; set; }
        [DataMember(Order = 4)]
        public string usr { get; set; }
        [DataMember(Order = 5)]
        public string nmk { get; set; }
        [DataMember(Order = 6)]
        public string net { get; set; }
        [DataMember(Order = 7)]
        public string nid { get; set; }
        [DataMember(Order = 8)]
        public string cco { get; set; }
        [DataMember(Order = 9)]
        public string mdu { get; set; }
        [DataMember(Order = 10)]
        public DateTime LastRead { get; set; }

        /// <summary>
        /// Merges all ten fields into this object with one local counter. It returns true and adds
        /// the count to ChangesBitMask only when that counter ends above zero. source must be
        /// non-null.
        /// </summary>
        public bool merge_PlcInfo(PlcInfo source, ref int ChangesBitMask)
        {
            bool bMerged = false;
            int ChangesBitMask_Self = 0;

            this.pib_version = CMIOB_BaseOb.Merge(this.pib_version, source.pib_version, ref ChangesBitMask_Self);
            this.dak = CMIOB_BaseOb.Merge(this.dak, source.dak, ref ChangesBitMask_Self);
            this.mfg = CMIOB_BaseOb.Merge(this.mfg, source.mfg, ref ChangesBitMask_Self);
            this.usr = CMIOB_BaseOb.Merge(this.usr, source.usr, ref ChangesBitMask_Self);
            this.nmk = CMIOB_BaseOb.Merge(this.nmk, source.nmk, ref ChangesBitMask_Self);
            this.net = CMIOB_BaseOb.Merge(this.net, source.net, ref ChangesBitMask_Self);
            this.nid = CMIOB_BaseOb.Merge(this.nid, source.nid, ref ChangesBitMask_Self);
            this.cco = CMIOB_BaseOb.Merge(this.cco, source.cco, ref ChangesBitMask_Self);
            this.mdu = CMIOB_BaseOb.Merge(this.mdu, source.mdu, ref ChangesBitMask_Self);
            this.LastRead = CMIOB_BaseOb.Merge(this.LastRead, source.LastRead, ref ChangesBitMask_Self);

            if (ChangesBitMask_Self > 0)
            {
                ChangesBitMask += ChangesBitMask_Self;
                bMerged = true;
            }//if (ChangesBitMask_Self > 0)
            return bMerged;
        }
    }
    #endregion
    #region PlcPhyRateList
    /// <summary>
    /// Das felt {PhyRates} ist eine Liste von {PhyRate} Instanzen
    /// </summary>
    [Serializable]
    [DataContract]
    public sealed class PlcPhyRateList
    {
        /// <summary>
        /// Starts with no rate array, which Merge treats as empty.
        /// </summary>
        public PlcPhyRateList()
        {
            this.PlcPhyRates = null;
        }
        [DataMember(Order = 1)]
        public PlcPhyRate[] PlcPhyRates { get; set; }

        /// <summary>
        /// Merged only when both lists hold rates. When one side is null or the source is null, the
        /// stored time stays.
        /// </summary>
        [DataMember(Order = 2)]
        public DateTime LastRead { get; set; }
        /// <summary>
        /// Returns "PhyRates: null" or the entry count; for example, three rates give "PhyRates:
        /// 3}" with the closing brace.
        /// </summary>
        public override string ToString()
        {
            return PlcPhyRates == null 
                ? "PhyRates: null"
                : "PhyRates: " + PlcPhyRates.Length.ToString() + "}";
        }

        #region Merge
        /// <summary>
        /// Merges rates from source into this list and returns true on change. Unlike the other
        /// merges, a null source is accepted and clears the rates. When only one side has an array,
        /// it is adopted or cleared as a whole; when both are null, nothing changes, LastRead
        /// included.
        /// </summary>
        public bool Merge(PlcPhyRateList source)
        {
            bool bMerged = false;
            if (source != null)
            {
                if (source.PlcPhyRates == null && (this.PlcPhyRates == null))
                {

                }
                else if (source.PlcPhyRates != null && this.PlcPhyRates == null)
                {
                    // Adopts the source's array reference itself.
                    this.PlcPhyRates = source.PlcPhyRates;
                    bMerged = true;
                }
                else if (source.PlcPhyRates == null && this.PlcPhyRates != null)
                {
                    this.PlcPhyRates = null;
                    bMerged = true;
                }
                else
                {
                    // Merge
                    List<PlcPhyRate> merged = new List<PlcPhyRate>();
                    // Holds only the count from the latest PlcPhyRate.Merge; each non-zero value
                    // sets bMerged.
                    int nMatch = 0;
                    // Entries are paired by DBEqual, which compares PlcMac ignoring case. Matched
                    // target entries are merged in place and kept in target order, and unmatched
                    // target entries drop out. Example: target [m1 80/77] and source [M1 90/77, m2
                    // 50/50] give [m1 with merged rates, m2], which is reported as a change
                    // because m2 is new.
                    foreach ( var thisEntry in this.PlcPhyRates)
                    {
                        foreach (var sourceEntry in source.PlcPhyRates)
                        {
                            if (thisEntry.DBEqual(sourceEntry))
                            {
                                nMatch = thisEntry.Merge( sourceEntry);
                                if (nMatch != 0)
                                {   bMerged = true;
                                }
                                merged.Add(thisEntry);
                                break;
                            }
                        }//foreach () 
                    }//foreach()
                    // A dropped target entry is a change too.
                    if (merged.Count != this.PlcPhyRates.Length)
                        bMerged = true;
                    //new adris from source find and enter
                    foreach (var sourceEntry in source.PlcPhyRates)
                    {
                        // Source entries with no DBEqual partner in the target are appended in
                        // source order and always count as a change.
                        bool bfound = false;
                        foreach (var thisEntry in this.PlcPhyRates)
                        {
                            if (thisEntry.DBEqual(sourceEntry))
                            {
                                bfound = true;
                                break;
                            }
                        }
                        if (!bfound)
                        {
                            merged.Add(sourceEntry);
                            bMerged = true;
                        }
                    }
                    this.PlcPhyRates = merged.ToArray();
                    // Local counter for the LastRead step alone; it serves only to set bMerged.
                    int ChangesBitMask = 0;
                    this.LastRead = CMIOB_BaseOb.Merge(this.LastRead, source.LastRead, ref ChangesBitMask);
                    if (ChangesBitMask > 0)
                        bMerged = true;
                }
            }
            else
            {
                // With a null source, any existing rates are removed while LastRead is kept.
                if (this.PlcPhyRates != null)
                {
                    this.PlcPhyRates = null;
                    bMerged = true;
                }
            }
            return bMerged;
        }
        #endregion
    }
    #endregion PlcPhyRateList
    #region PlcPhyRate
    /// <summary>
    /// Represents the PHY rate divice information from the HomePlugComm utility. Note that
    /// this class is used as data contract to send PLC device information. The HomePlugComm
    /// utility requests the local information on the PLC device, determines the remote information
    /// and generates an instance of this class. 
    /// PHY rate is the bandwidth of the PLC Ethernet connection. You can see the TX PHY rate and RX PHY
    /// rate. For example, if EndPoint B has a PHY rate Tx=80 Rx=77 to EndPoint A, it indicates that EndPoint B
    /// can send data to EndPoint A at 80 Mbps, and EndPoint B can receive data from EndPoint A at 77 Mbps.
    /// </summary>
    [Serializable]
    [DataContract]
    public sealed class PlcPhyRate
        :
        IDBHelper< PlcPhyRate>
    {
        public PlcPhyRate()
        {

        }
        /// <summary>
        /// Key used by DBEqual to pair rate entries across lists; Merge never changes it.
        /// </summary>
        [DataMember(Order = 1)]
        public string PlcMac { get; set; }
        [DataMember(Order = 2)]
        public int tx { get; set; }
        [DataMember(Order = 3)]
        public int rx { get; set; }

        /// <summary>
        /// Two entries are the same record when both PlcMac values are null, or when both are set
        /// and equal under an ordinal, case-insensitive comparison. One null and one set value
        /// never match. source itself must be non-null.
        /// </summary>
        public bool DBEqual(PlcPhyRate source)
        {
            if ((this.PlcMac == null) && (source.PlcMac == null))
            {
                return true;
            }
            else if ((this.PlcMac != null) && (source.PlcMac == null))
            {
                return false;
            }
            else if ((this.PlcMac == null) && (source.PlcMac != null))
            {
                return false;
            }
            else
            {
                return (this.PlcMac.Equals(source.PlcMac, StringComparison.OrdinalIgnoreCase));
            }
        }

        /// <summary>
        /// Merges only tx and rx, leaving the key alone. Returns the count collected from both
        /// steps, where 0 means the caller sees no change.
        /// </summary>
        public int Merge(PlcPhyRate source)
        {
            int ChangesBitMask = 0;
            this.tx = CMIOB_BaseOb.Merge(this.tx, source.tx, ref ChangesBitMask);
            this.rx = CMIOB_BaseOb.Merge(this.rx, source.rx, ref ChangesBitMask);
            return ChangesBitMask;
        }
        
        /// <summary>
        /// Returns true only when both tx and rx are 0; a single zero rate is not enough.
        /// </summary>
        public bool IsZero()
        {
            if (this.tx == 0)
            {
                if (0 == this.rx)
                {
                    return true;
                }
            }
            return false;
        }

        public override string ToString()
        {
            // The doubled braces are literal braces. For example, PlcMac "X", tx 80 and rx 77 give
            // "{ PlcMac: X, 80/77}".
            return string.Format("{{ PlcMac: {0}, {1}/{2}}}",this.PlcMac, this.tx.ToString(), this.rx.ToString());
        }




    }
    #endregion PlcPhyRate

    #region UPnP  neu
    /// <summary>
    /// Es gibt einen Detector, der alle UPnP Geräte im lokalen Netzwerk findet.
    /// Hierbei wird jedesmal die MacAddr bzw. die GatewayMacAddr gesetzt.
    /// </summary>
    [Serializable]
    [DataContract]
    public sealed class UPnP_Ref
    {
        #region constructor
        /// <summary>
        /// Sets only the UDN, which DBEqual uses as identity; every other field keeps its default.
        /// </summary>
        public UPnP_Ref(string UPnP_UDN)
        {
            this.UPnP_UDNRef = UPnP_UDN;
        }
        public UPnP_Ref()
        {
        }
        #endregion constructor
        #region Feld  UPnP_UDN
        [DataMember(Order = 1)]
        public string UPnP_UDNRef { get; set; }
        #endregion Feld  UPnP_UDN 
        #region Feld Device
        [DataMember(Order = 2)]
        public UPnPDetectType Device { get; set; }
        #endregion Feld Device 

        [DataMember(Order = 3)]
        public string FriendlyName { get; set; }
        #region Feld VisibilityOnUPnP
        [DataMember(Order = 4)]
        public Visibility VisibilityOnUPnP { get; set; }
        #endregion VisibilityOnUPnP 
        #region Feld  LastSeen
        [DataMember(Order = 5)]
        public DateTime LastSeenDateTime { get; set; }
        #endregion Feld LastSeen 
        #region Felder DETECT_VIEW any more availabe
        [DataMember(Order = 6)]
        public string GatewayMacAddressLastSeen_Ref { get; set; }
        [DataMember(Order = 7)]
        public string MacAddressAdapterLastSeen_Ref { get; set; }
        [DataMember(Order = 8)]
        public string IPAdapterLastSeen_Ref { get; set; }
        [DataMember(Order = 9)]
        public string SubnetAdapterLastSeen_Ref { get; set; }
        #endregion Felder DETECT_VIEW any more availabe
        #region Feld DeviceEx 
        /// <summary>
        /// und: UPnP und DLNA Devices.
        /// </summary>
        [DataMember(Order = 10)]
        private uint UPnPDetectTypeExValue { get; set; }
        /// <summary>
        /// Wrappe Property um Enum und Value Typ Sicherheit
        /// </summary>
        public UPnPDetectTypeEx DeviceEx
        {
            // The value travels as a plain uint in the private data member UPnPDetectTypeExValue.
            // A stored number that names no member of UPnPDetectTypeEx reads as none rather than
            // as an undefined enum value.
            get
            {
                if (!Enum.IsDefined(typeof(UPnPDetectTypeEx), UPnPDetectTypeExValue))
                {
                    return UPnPDetectTypeEx.none;
                }
                return (UPnPDetectTypeEx)UPnPDetectTypeExValue;
            }
            set
            {
                // Stores the enum's numeric value, which is what gets serialized and merged.
                UPnPDetectTypeExValue = Convert.ToUInt32(value);
            }
        }
        #endregion Feld DeviceEx 
        public override string ToString()
        {
            // Example: DeviceEx none, FriendlyName "TV" and UDN "u1" give "{ DeviceEx: none,
            // FriendlyName: TV, UDNRef: u1}".
            return string.Format("{{ DeviceEx: {0}, FriendlyName: {1}, UDNRef: {2}}}"
                    ,this.DeviceEx.ToString()
                    ,this.FriendlyName
                    ,this.UPnP_UDNRef
                    );
        }
        #region DBEqual, Merge

        /// <summary>
        /// A null source never matches. Otherwise the UDN decides, compared ordinally ignoring
        /// case, and two null UDNs count as equal.
        /// </summary>
        public bool DBEqual(UPnP_Ref source)
        {
            if (source == null)
            {
                return false;
            }
            if ((this.UPnP_UDNRef == null) && (source.UPnP_UDNRef == null))
            {
                return true;
            }
            else if ((this.UPnP_UDNRef != null) && (source.UPnP_UDNRef == null))
            {
                return false;
            }
            else if ((this.UPnP_UDNRef == null) && (source.UPnP_UDNRef != null))
            {
                return false;
            }
            else
            {
                return (this.UPnP_UDNRef.Equals(source.UPnP_UDNRef, StringComparison.OrdinalIgnoreCase));
            }
        }


        /// <summary>
        /// Merges this <see cref="UPnP_Ref"/> object with the <paramref name="source"/> object.
        /// </summary>
        /// <param name="source">The object to merge with.</param>
        /// <returns></returns>
        public int Merge(UPnP_Ref source)
        {
            // A null source changes nothing and returns 0. Otherwise every field except
            // UPnP_UDNRef, the identity used by DBEqual, goes through CMIOB_BaseOb.Merge into one
            // counter, which is returned. The raw UPnPDetectTypeExValue is merged rather than
            // DeviceEx, so numbers without a named member are carried over unchanged.
            int ChangesBitMask = 0;
            if (source == null)
            {
                return 0;
            }
            else
            {
                this.Device = CMIOB_BaseOb.Merge(this.Device, source.Device, ref ChangesBitMask);
                this.FriendlyName = CMIOB_BaseOb.Merge(this.FriendlyName, source.FriendlyName, ref ChangesBitMask);
                this.LastSeenDateTime = CMIOB_BaseOb.Merge(this.LastSeenDateTime, source.LastSeenDateTime, ref ChangesBitMask);
                this.VisibilityOnUPnP = CMIOB_BaseOb.Merge(this.VisibilityOnUPnP, source.VisibilityOnUPnP, ref ChangesBitMask);
                this.GatewayMacAddressLastSeen_Ref = CMIOB_BaseOb.Merge(this.GatewayMacAddressLastSeen_Ref, source.GatewayMacAddressLastSeen_Ref, ref ChangesBitMask);
                this.MacAddressAdapterLastSeen_Ref = CMIOB_BaseOb.Merge(this.MacAddressAdapterLastSeen_Ref, source.MacAddressAdapterLastSeen_Ref, ref ChangesBitMask);
                this.IPAdapterLastSeen_Ref = CMIOB_BaseOb.Merge(this.IPAdapterLastSeen_Ref, source.IPAdapterLastSeen_Ref, ref ChangesBitMask);
                this.SubnetAdapterLastSeen_Ref = CMIOB_BaseOb.Merge(this.SubnetAdapterLastSeen_Ref, source.SubnetAdapterLastSeen_Ref, ref ChangesBitMask);
                this.UPnPDetectTypeExValue = CMIOB_BaseOb.Merge(this.UPnPDetectTypeExValue, source.UPnPDetectTypeExValue, ref ChangesBitMask);
                return ChangesBitMask;
            }
        }
        #endregion
    }
    #endregion UPnP_Ref
}
