/*
 * Holds one scanned network host and folds each new scan result into the stored record. The host
 * is identified by an MD5 hash over its MAC address and NetBIOS unit ID. Merge copies every
 * non-identity field from a freshly scanned instance, hands lists and nested info to their own
 * merge routines, and passes one change counter through all of them; it then derives the
 * host-level change flags from the per-gateway network entries. The two ChangeLastVisibleState
 * methods update those per-gateway entries as a host appears or vanishes, and copy the transition
 * into the host's own timestamps. DBInit fills list members that a loaded record left null, seeds
 * the per-gateway list from the adapter entries, and resets the firmware update info.
 */
namespace Fendavel.MInfraIS2.Info 
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using System.Linq;
    using System.Security.Cryptography;
    using System.Text;
    using System.IO;
    using System.Xml.Serialization;
    using System.Diagnostics;
    using Fendavel.MSystemHlp;
    using System.Globalization;


    [Serializable]
    [DataContract]
    public sealed class CMIOB_IPMac : CMIOB_VisibilityBaseOb, IDBHelper<CMIOB_IPMac>
    {
        /// <summary>
        /// Runs the parameterless constructor first so the new ID and empty lists exist, then fixes
        /// the identity. MacHash is computed from both addresses, so the same pair always yields
        /// the same hash, and DBEqual matches records by it.
        /// </summary>
        public CMIOB_IPMac (MACAddress MacAddress, MACAddress MACAddressNBUnitID)
            :this()
        {
            this.MacHash = CMIOB_IPMac.ComputeMD5Hash (MacAddress, MACAddressNBUnitID );
            this.MacAddress = MacAddress;
            this.MACAddressNBUnitID = MACAddressNBUnitID;
        }

        /// <summary>
        /// Every instance gets a fresh Guid and empty child lists. DataContract deserialization
        /// does not call constructors, so records read back from storage get their lists only from
        /// the data or from DBInit.
        /// </summary>
        public CMIOB_IPMac ()
            : base()
        {
            this.ID = Guid.NewGuid ();
            Typ = CMIOBObjectType.IPMac;
            Description = "IPMac";
            this.isSignaled = false;
            NBShareList = new NBShareList ();
            NBPrinter = new NBShareList ();
            Adapter_RefList = new Adapter_RefList ();
            UpdateInfo = new IPMacUpdateInfo ();
            UPnP_RefList = new UPnP_RefList ();
            Network_RefList = new Network_RefList ();

        }

        /// <summary>
        /// Identity key: the lowercase hex MD5 from ComputeMD5Hash over MacAddress and
        /// MACAddressNBUnitID. Merge never changes it.
        /// </summary>
        [DataMember(Order = 1)]
        public string MacHash { get; set; }
        [DataMember(Order = 2)]
        public MACAddress MacAddress { get; set; }
        [DataMember(Order = 3)]
        public string IPAddress { get; set; }
        [DataMember(Order = 4)]
        public string IPAddressSubnetMask { get; set; }
        /// <summary>
        /// Second half of the identity; when it reports IsNull, the hash is taken over MacAddress
        /// twice.
        /// </summary>
        [DataMember(Order = 5)]
        public MACAddress MACAddressNBUnitID { get; set; }
        [DataMember(Order = 6)]
        public long RTT { get; set; }
        [DataMember(Order = 7)]
        public IPMacType NodeTyp { get; set; }
        [DataMember(Order = 8)]
        public string DeviceIDAdapterLastSeen_Ref { get; set; }
        [DataMember(Order = 9)]
        public string MacAddressAdapterLastSeen_Ref { get; set; }
        [DataMember(Order = 10)]
        public string IPAdapterLastSeen_Ref { get; set; }
        [DataMember(Order = 11)]
        public string DefaultIPGatewayIPv4 { get; set; }
        [DataMember(Order = 12)]
        public NBShareList NBShareList { get; set; }
        [DataMember(Order = 13)]
        public NBShareList NBPrinter { get; set; }
        [DataMember(Order = 14)]
        public NBServerType NBServerType { get; set; }
        [DataMember(Order = 15)]
        public bool IsUnix { get; set; }
        [DataMember(Order = 16)]
        public string OperationSystem { get; set; }
        [DataMember(Order = 17)]
        public int MajorVersion { get; set; }
        [DataMember(Order = 18)]
        public int MinorVersion { get; set; }
        [DataMember(Order = 19)]
        public string NBName { get; set; }
        [DataMember(Order = 20)]
        public string NBWorkGroupOrDomain { get; set; }
        [DataMember(Order = 21)]
        public string NetBiosComment { get; set; }
        [DataMember(Order = 22)]
        public string SystemType { get; set; }
        [DataMember(Order = 23)]
        public string CompType { get; set; }
        [DataMember(Order = 24)]
        public string DNSName { get; set; }
        [DataMember(Order = 25)]
        public HttpInfo HttpInfo { get; set; }
        [DataMember(Order = 26)]
        public HomePlugInfo HomePlugInfo { get; set; }
        /// <summary>
        /// Stamped with local time whenever Visibility is set to Detected, and also overwritten
        /// from the source in Merge.
        /// </summary>
        [DataMember(Order = 27)]
        public DateTime LastSeenDateTime { get; set; }
        [DataMember(Order = 28)]
        public Adapter_RefList Adapter_RefList { get; set; }
        [DataMember(Order = 29)]
        public IPMacUpdateInfo UpdateInfo { get; set; }
        [DataMember(Order = 30)]
        public UPnP_RefList UPnP_RefList { get; set; }
        /// <summary>
        /// Set to the detection timestamp by ChangeLastVisibleState2Detected, and copied from the
        /// gateway entry when the host goes undetected.
        /// </summary>
        [DataMember(Order = 31)]
        public DateTime LastChangeToDetected { get; set; }
        /// <summary>
        /// Set to the timestamp by ChangeLastVisibleState2NotDetect when a gateway entry leaves
        /// Detected, and copied from the gateway entry on the reverse transition.
        /// </summary>
        [DataMember(Order = 32)]
        public DateTime LastActiveChangeToNotDetected { get; set; }
        /// <summary>
        /// Recomputed at each Merge by calc_HostChanges from the per-gateway entries, not copied
        /// from the source.
        /// </summary>
        [DataMember(Order = 33)]
        public IPMacChangeFlags Changes { get; set; }
        [DataMember(Order = 34)]
        public Visibility LastVisibleState { get; set; }
        /// <summary>
        /// Per-gateway visibility entries keyed by the gateway MAC address string; hosts seen
        /// without a gateway share the key made from MACAddress.Null.
        /// </summary>
        [DataMember(Order = 35)]
        public Network_RefList Network_RefList { get; set; }

		public override string ToString ()
		{
			// Yields "mac -- ip -- nbid -- type -- visibility". A missing MAC prints "null", a
			// missing IP prints "<no IP>", and a missing unit ID leaves an empty field.
			return ( ( MacAddress != null ? MacAddress.ToString () : "null" ) + " -- "
			+ ( IPAddress == null ? "<no IP>" : IPAddress ) + " -- "
			+ ( MACAddressNBUnitID != null ? MACAddressNBUnitID.ToString () : string.Empty ) + " -- "
			+ NodeTyp.ToString () + " -- " + _Visibility.ToString ()
			);
		}
        public override string ToExtString()
        {
            return ToString ();
        }
        /// <summary>
        /// Verifies the MD5 hash4.
        /// </summary>
        /// <param name="MacAddress">The mac address.</param>
        /// <param name="MACAddressNBUnitID">The mac address NB unit ID.</param>
        /// <returns></returns>
        public bool VerifyMd5Hash4(MACAddress MacAddress, MACAddress MACAddressNBUnitID)
        {
            // Recomputes the hash from the given pair and compares it with the stored MacHash,
            // ignoring case.
            return VerifyMd5Hash4 (MacAddress, MACAddressNBUnitID, this.MacHash);
        }



        public static string ComputeMD5Hash(MACAddress MacAddress, MACAddress MACAddressNBUnitID)
        {
            // The two addresses are joined with " -- " before hashing. When the unit ID reports
            // IsNull, MacAddress is used twice, so MAC A with no unit ID hashes "A -- A".
            string HashInputValues = MacAddress.ToString() + " -- " + MACAddressNBUnitID.ToString();

            if (MACAddressNBUnitID.IsNull())
                HashInputValues = MacAddress.ToString() + " -- " + MacAddress.ToString();
            return ComputeMD5Hash(HashInputValues);
        }
        /// <summary>
        /// Verifies the MD5 hash4.
        /// </summary>
        /// <param name="MacAddress">The mac address.</param>
        /// <param name="MACAddressNBUnitID">The mac address NB unit ID.</param>
        /// <param name="Hash4">The hash (MD5 with MAcAddress)</param>
        /// <returns></returns>
        static private bool VerifyMd5Hash4(MACAddress MacAddress, MACAddress MACAddressNBUnitID, string Hash4)
        {
            string tstHash4 = ComputeMD5Hash(MacAddress, MACAddressNBUnitID);
            // The ordinal ignore-case comparison lets an uppercase stored hash match the lowercase
            // hex this class produces.
            StringComparer comparer = StringComparer.OrdinalIgnoreCase;
            if (comparer.Compare(tstHash4, Hash4) == 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Computes the MD5 hash.
        /// </summary>
        /// <param name="Input">The input.</param>
        /// <returns></returns>
        public static string ComputeMD5Hash(string Input)
        {
            StringBuilder sBuilder = new StringBuilder();
            using (MD5 md5Hash = MD5.Create ())
            {
                // Uppercasing with the invariant culture makes "aa-bb" and "AA-BB" hash alike,
                // whatever the machine's culture.
                string inp = Input.ToUpper(CultureInfo.InvariantCulture);
                byte[] data = md5Hash.ComputeHash(Encoding.UTF8.GetBytes(inp));
                for (int i = 0; i < data.Length; i++)
                {
                    // "x2" writes each of the 16 MD5 bytes as two lowercase hex digits, giving a
                    // 32-character string.
                    sBuilder.Append(data[i].ToString("x2"));
                }
            }
            return sBuilder.ToString();
        }
        public static string ComputeMD5Hash(string[] InputArray)
        {
            StringBuilder sBuilder = new StringBuilder();
            // Elements are uppercased and joined with no separator, so {"AB","C"} and {"A","BC"}
            // give the same hash. A null element throws on ToUpper.
            foreach (string element in InputArray)
            {
                sBuilder.Append (element.ToUpper (CultureInfo.InvariantCulture));
            }
            return ComputeMD5Hash (sBuilder.ToString ());
        }


        override public Visibility Visibility
        {
            get
            {
                return base.Visibility;
            }
            set
            {
                // Any set to Detected, even when the host is already Detected, refreshes
                // LastSeenDateTime with local time before the base setter runs.
                if (value.Equals (Visibility.Detected)) 
                    LastSeenDateTime = DateTime.Now;

                base.Visibility = value;

            }
        }

        #region Merge Stuff


        public bool DBEqual(CMIOB_IPMac source)
        {
            // Records count as the same host when their MacHash strings match exactly. Unlike
            // VerifyMd5Hash4, this comparison is case-sensitive.
            return this.MacHash.ToString().Equals(source.MacHash.ToString());
        }

        public int Merge(CMIOB_IPMac source)
        {
            // One counter is passed by reference to every field and list merge below, and the
            // caller gets its final value. MacHash, MacAddress and MACAddressNBUnitID are not
            // copied, so the record's identity stays fixed.
            int ChangesBitMask = 0;
            this.IPAddress = Merge(this.IPAddress, source.IPAddress, ref ChangesBitMask);
            this.IPAddressSubnetMask = Merge(this.IPAddressSubnetMask, source.IPAddressSubnetMask, ref ChangesBitMask);
            // A stored null unit ID next to a non-null one in the source is only logged. The
            // stored value stays, which keeps it consistent with MacHash.
            if ((this.MACAddressNBUnitID.IsNull()) && (!source.MACAddressNBUnitID.IsNull()))
            {
                OutputHelper.WriteLine("Fehler bei MacAddress" + this.MACAddressNBUnitID.ToString());
            }
            this.RTT = Merge(this.RTT, source.RTT, ref ChangesBitMask);
            this.NodeTyp = Merge(this.NodeTyp, source.NodeTyp, ref ChangesBitMask);
            this.DeviceIDAdapterLastSeen_Ref = Merge(this.DeviceIDAdapterLastSeen_Ref, source.DeviceIDAdapterLastSeen_Ref, ref ChangesBitMask);
            this.MacAddressAdapterLastSeen_Ref = Merge(this.MacAddressAdapterLastSeen_Ref, source.MacAddressAdapterLastSeen_Ref, ref ChangesBitMask);
            this.IPAdapterLastSeen_Ref = Merge(this.IPAdapterLastSeen_Ref, source.IPAdapterLastSeen_Ref, ref ChangesBitMask);
            this.DefaultIPGatewayIPv4 = Merge(this.DefaultIPGatewayIPv4, source.DefaultIPGatewayIPv4, ref ChangesBitMask);
            // The share and printer lists, adapters, UPnP and network entries each merge through
            // their own list routine and add to the same counter.
            this.NBShareList = NBShareList.MergeNBShareList(this.NBShareList, source.NBShareList, ref ChangesBitMask);
            this.NBPrinter = NBShareList.MergeNBPrinter(this.NBPrinter, source.NBPrinter, ref ChangesBitMask);
            this.NBServerType = Merge(this.NBServerType, source.NBServerType, ref ChangesBitMask);
            this.IsUnix = Merge(this.IsUnix, source.IsUnix, ref ChangesBitMask);
            this.OperationSystem = Merge(this.OperationSystem, source.OperationSystem, ref ChangesBitMask);
            this.MajorVersion = Merge(this.MajorVersion, source.MajorVersion, ref ChangesBitMask);
            this.MinorVersion = Merge(this.MinorVersion, source.MinorVersion, ref ChangesBitMask);
            this.NBName = Merge(this.NBName, source.NBName, ref ChangesBitMask);
            this.NBWorkGroupOrDomain = Merge(this.NBWorkGroupOrDomain, source.NBWorkGroupOrDomain, ref ChangesBitMask);
            this.NetBiosComment = Merge(this.NetBiosComment, source.NetBiosComment, ref ChangesBitMask);
            this.SystemType = Merge(this.SystemType, source.SystemType, ref ChangesBitMask);
            this.CompType = Merge(this.CompType, source.CompType, ref ChangesBitMask);
            this.DNSName = Merge(this.DNSName, source.DNSName, ref ChangesBitMask);
            // Nested HttpInfo, HomePlugInfo and UpdateInfo go through the null-aware helpers
            // further down.
            this.HttpInfo = merge_HttpInfo(this.HttpInfo, source.HttpInfo, ref ChangesBitMask);
            this.HomePlugInfo = merge_HomePlugInfo(this.HomePlugInfo, source.HomePlugInfo, ref ChangesBitMask);
            this.LastSeenDateTime = Merge(this.LastSeenDateTime, source.LastSeenDateTime, ref ChangesBitMask);
            this.Adapter_RefList = Adapter_RefList.MergeAdapter_RefList(this.Adapter_RefList, source.Adapter_RefList, ref ChangesBitMask);
            this.UpdateInfo = merge_UpdateInfo (this.UpdateInfo, source.UpdateInfo, ref ChangesBitMask);
            this.UPnP_RefList = UPnP_RefList.MergeUPnP_RefList (this.UPnP_RefList, source.UPnP_RefList, ref ChangesBitMask);
            this.LastChangeToDetected = Merge(this.LastChangeToDetected, source.LastChangeToDetected, ref ChangesBitMask);
            this.LastActiveChangeToNotDetected = Merge(this.LastActiveChangeToNotDetected, source.LastActiveChangeToNotDetected, ref ChangesBitMask);
            this.LastVisibleState = Merge(this.LastVisibleState, source.LastVisibleState, ref ChangesBitMask);
            // Network entries must be merged before calc_HostChanges runs, because the host flags
            // are derived from them.
            this.Network_RefList = Network_RefList.MergeNetwork_RefList (this.Network_RefList, source.Network_RefList, ref ChangesBitMask);


            // Changes is derived here rather than merged from the source.
            this.Changes = calc_HostChanges(); // IPMacChangeFlags

            // Passes the same counter on to the Merge overload that takes it by reference, after
            // all fields of this class are done.
            this.Merge(source, ref ChangesBitMask);

            return ChangesBitMask;
		}
        /// <summary>
        /// Derives the host-level change flags from the per-gateway entries and returns none when
        /// no entry qualifies.
        /// </summary>
        private IPMacChangeFlags calc_HostChanges ()
        {
            IPMacChangeFlags rt = IPMacChangeFlags.none ;

            int detcnt = 0;
            int changeFoundAtObservationCnt = 0;
            // Locks on the list's SyncRoot so entries cannot be added or removed while they are
            // counted.
            lock (Network_RefList.SyncRoot)
            {
                foreach (KeyValuePair<string, Network_Ref> kvp in this.Network_RefList)
                {
                    // Only entries that have been initially processed and are currently Detected
                    // are counted. Among these, the flags of the last entry carrying
                    // LastChangeToDetected become the result.
                    if (kvp.Value.WasInitialDetectProcessed != true)
                        continue;
                    var item = kvp.Value;
                    if( item.VisibleState != Visibility.Detected ) 
                        continue;
                    detcnt++;
                    if ((item.Changes & IPMacChangeFlags.LastChangeToDetected) != IPMacChangeFlags.LastChangeToDetected)
                        continue;
                    ++changeFoundAtObservationCnt;
                    rt = item.Changes;
                }
                // With two or more detected gateways that all report LastChangeToDetected, the
                // result is none. For example, two detected and both flagged gives none; two
                // detected with one flagged gives that entry's flags; one detected and flagged
                // gives its flags.
                if( 1 < detcnt )
                {

                    if (changeFoundAtObservationCnt >= detcnt)
                    {
                        rt = IPMacChangeFlags.none;
                    }
                }
            }

            return rt;
        }

        /// <summary>
        /// Calls to this method are compiled only when NETWORKLIST_DEBUGOUT is defined; otherwise
        /// the call and its argument evaluation are removed.
        /// </summary>
        [Conditional("NETWORKLIST_DEBUGOUT")] 
        private void DebugOutput (string info)
        {
            OutputHelper.WriteLine("calc_HostChanges:" + info);
        }

        #region DB

        override public void DBInit ()
        {
            // A loaded record without a network list gets a fresh one, seeded from each adapter's
            // gateway MAC, visibility and last-seen time. Any exception during seeding is
            // swallowed, which leaves the list partly filled or empty.
            if( Network_RefList == null )
            {
                Network_RefList = new Network_RefList (); // for auto forward
                try
                {

                    if (this.Adapter_RefList != null)
                    {
                        if( (this.Adapter_RefList.adapters != null) && ( this.Adapter_RefList.adapters.Length > 0 ) )
                        {
                            foreach( Adapter_Ref ar in this.Adapter_RefList.adapters )
                            {
                                this.Network_RefList.Update_wMacAddressExists(ar.GatewayMacAddressLastSeen_Ref, ar.IPMacVisibilityOnAdapter, ar.LastSeenDateTime, false);
                            }
                        }
                    }
                }
                catch(Exception )
                {
                }
            }
            Network_RefList.DBInit ();

            // A merge with a scan that lacks a list stores it as null, so the adapter list, the
            // update info and both share lists are created when missing, like the UPnP list below.
            if( Adapter_RefList == null )
                Adapter_RefList = new Adapter_RefList ();
            // create one adapter ref entry
            if( (Adapter_RefList.adapters == null) || (Adapter_RefList.adapters.Length == 0) )
            {
                // When no adapter entry exists, one is built from the host-level last-seen adapter
                // fields. This runs after the network seeding above, so the built adapter adds no
                // network entry.
                Adapter_RefList.Add (DeviceIDAdapterLastSeen_Ref, LastSeenDateTime, base.Visibility, string.Empty, false,
                    MacAddressAdapterLastSeen_Ref, IPAdapterLastSeen_Ref, IPAddressSubnetMask);
            }
            Adapter_RefList.DBInit();


            // Resets the firmware update state, both versions and LastRead on every DBInit.
            if( UpdateInfo == null )
                UpdateInfo = new IPMacUpdateInfo ();
            UpdateInfo.DBInit ();

            if( NBShareList == null )
                NBShareList = new NBShareList ();
            NBShareList.DBInit ();
            if( NBPrinter == null )
                NBPrinter = new NBShareList ();
            NBPrinter.DBInit ();
            // The UPnP list may be null after loading, so it is created before its own DBInit.
            if( UPnP_RefList == null )
                UPnP_RefList = new UPnP_RefList ();
            UPnP_RefList.DBInit ();
            base.DBInit ();

        }
        #endregion

        // Merge Helper
        private IPMacUpdateInfo merge_UpdateInfo (IPMacUpdateInfo dest, IPMacUpdateInfo source, ref int ChangesBitmask)
        {
            // Both null: nothing changes. Dest null and source set: the source object itself is
            // taken and one change is counted. Dest set and source null: the result becomes null
            // and one change is counted. Both set: the nested Merge updates dest in place and adds
            // its own changes.
            if (dest == null)
            {
                if( source != null )
                {
                    dest = source;
                    ChangesBitmask++;
                }
            }
            else
            {
                if (source == null)
                {
                    dest = source;
                    ChangesBitmask++;
                }
                else
                {
                    dest.Merge(source, ref ChangesBitmask);
                }
            }
            return dest;
        }

        /// <summary>
        /// Follows the same null rules as merge_UpdateInfo, using HttpInfo.merge_HttpInfo when both
        /// are set.
        /// </summary>
        private HttpInfo merge_HttpInfo (HttpInfo dest, HttpInfo source, ref int ChangesBitmask)
        {
            if (dest == null)
            {
                if( source != null )
                {
                    dest = source;
                    ChangesBitmask++;
                }
            }
            else
            {
                if (source == null)
                {
                    dest = source;
                    ChangesBitmask++;
                }
                else
                {
                    dest.merge_HttpInfo (source, ref ChangesBitmask);
                }
            }
            return dest;
        }
        /// <summary>
        /// Follows the same null rules as merge_UpdateInfo, using HomePlugInfo.Merge when both are
        /// set.
        /// </summary>
        private HomePlugInfo merge_HomePlugInfo (HomePlugInfo dest, HomePlugInfo source, ref int ChangesBitmask)
        {
            if (dest == null)
            {
                if (source != null)
                {
                    dest = source;
                    ChangesBitmask++;
                }
            }
            else
            {
                if (source == null)
                {
                    dest = source;
                    ChangesBitmask++;
                }
                else
                {
                    dest.Merge(source, ref ChangesBitmask);
                }
            }
            return dest;
        }
        #endregion

        // lastVisiblestate
        /// <summary>
        /// Changes the last visible state to not detect.
        /// Optional the gatewayMacAddress, that this host had contact, can be a add.
        /// </summary>
        /// <param name="timestamp">The timestamp.</param>
        /// <param name="gatewayMacAddress">The gateway mac address.</param>
        /// <param name="addEntry">Add an entry, if none exists for the gateway mac address.</param>
        /// <returns></returns>
        public bool ChangeLastVisibleState2NotDetect(DateTime timestamp, string gatewayMacAddress, bool addEntry)
        {
            Boolean rt = false;


            // A missing gateway is stored under the string of MACAddress.Null, so all sightings
            // without a gateway share one entry.
            if (string.IsNullOrEmpty(gatewayMacAddress))
                gatewayMacAddress = MACAddress.Null.ToString();

                Network_Ref networkRef = Network_RefList.Get_Network_Ref(gatewayMacAddress);
                if (networkRef != null)
                {
                    // The entry's state is read before the update, because only a Detected to
                    // NotDetected transition changes the host-level fields.
                    Visibility orgvi = networkRef.VisibleState;
                    Network_RefList.Update_wMacAddressExists(gatewayMacAddress, Visibility.NotDetected, timestamp, true);
                    if (orgvi == /* IPMac */ Visibility.Detected)
                    {
                        LastVisibleState = Visibility.NotDetected;
                        LastActiveChangeToNotDetected = timestamp;
                        // The host takes the entry's own LastChangeToDetected, so both hold the
                        // same time of appearance for this gateway.
                        LastChangeToDetected = networkRef.LastChangeToDetected;
                    }

                    // Returns true whenever an entry existed, even if it was already NotDetected.
                    rt = true;
                }
                else
                {
                    // no entry found no gatewayMacAddress found 
                    if (addEntry)
                    {
                        // With no existing entry, a NotDetected entry is added and true returned
                        // only when addEntry is set. Otherwise nothing changes and false is
                        // returned.
                        rt = true;
                        Visibility origVi = Visibility.NotInit; // neu wird addiert.
                        Network_RefList.Update_wMacAddressExists(gatewayMacAddress, Visibility.NotDetected, timestamp, true);
                        if (origVi == Visibility.Detected)
                        {
                            LastVisibleState = Visibility.NotDetected;
                            LastActiveChangeToNotDetected = timestamp;
                            networkRef = Network_RefList.Get_Network_Ref(gatewayMacAddress);
                            if (networkRef != null)
                            {
                                LastChangeToDetected = networkRef.LastChangeToDetected;
                            }
                            else
                            {
                                LastChangeToDetected = DateTime.MinValue;
                            }

                        }

                    }
                }
            return rt;
        }

        /// <summary>
        /// Marks the host as Detected on the given gateway; null or empty gateways map to the
        /// MACAddress.Null key. An unknown gateway without addEntry is ignored.
        /// </summary>
        public void ChangeLastVisibleState2Detected(DateTime timestamp, string gatewayMacAddress, bool addEntry)
        {

            if (string.IsNullOrEmpty(gatewayMacAddress))
                gatewayMacAddress = MACAddress.Null.ToString();
            Network_Ref networkRef = Network_RefList.Get_Network_Ref(gatewayMacAddress);
            if (networkRef != null)
            {
                Visibility orgvi = networkRef.VisibleState;
                Network_RefList.Update_wMacAddressExists(gatewayMacAddress, Visibility.Detected, timestamp, true);
                // Only a transition from a non-Detected state stamps LastChangeToDetected, so
                // repeated detections leave the first timestamp in place.
                if (orgvi != Visibility.Detected)
                {
                    LastVisibleState = Visibility.Detected;
                    LastChangeToDetected = timestamp;
                    LastActiveChangeToNotDetected = networkRef.LastActiveChangeToNotDetected;
                }


            }
            else
            {
                // no entry found no gatewayMacAddress found 
                if (addEntry)
                {
                    // A newly added entry counts as coming from NotInit, so the host-level fields
                    // are always set. LastActiveChangeToNotDetected falls back to
                    // DateTime.MinValue when the entry cannot be read back.
                    Visibility origVi = Visibility.NotInit; // neu wird addiert.
                    Network_RefList.Update_wMacAddressExists(gatewayMacAddress, Visibility.Detected, timestamp, true);
                    if (origVi != Visibility.Detected)
                    {
                        LastVisibleState = Visibility.Detected;
                        LastChangeToDetected = timestamp;
                        networkRef = Network_RefList.Get_Network_Ref(gatewayMacAddress);
                        if (networkRef != null)
                            LastActiveChangeToNotDetected = networkRef.LastActiveChangeToNotDetected;
                        else
                            LastActiveChangeToNotDetected = DateTime.MinValue;
                    }

                }
            }

        }

        /// <summary>
        /// HttpInfoSpecial of this object. Never use HttpInfo, if you know, that you have special HttpInfo (test before!)
        /// Null, if this object has no HttpInfo or the Info is not
        /// known as HttpInfoSpecial (called from test methode).
        /// </summary>
        public HttpInfoSpecial HttpInfoSpecial
        {
            get
            {
                // Each read builds a new wrapper. The result is null unless HttpInfo exists and
                // IsSpecialDetect is true.
                if (this.HttpInfo != null && this.HttpInfo.IsSpecialDetect == true)
                    return new HttpInfoSpecial (this.HttpInfo );
                return null;
            }
        }
        /// <summary>
        /// Convert HttpInfo to HttpInfoSpecial. The test is IsSpecialDetection is not called!
        /// </summary>
        /// <param name="info">HttpInfo to convert</param>
        /// <returns>HttpInfoSpecial</returns>
        static public HttpInfoSpecial HttpInfoAsSpecial(HttpInfo info)
        {
             return new HttpInfoSpecial (info);
        }
    }
}
