/*
 * Holds a list of UPnP device records keyed by UDN string, with every method that touches the list
 * locking on a lazily created object. Add and Find look up records by key, merging into an
 * existing record or appending a new one. MergeUPnP_RefList and Merge fold a newly detected list
 * into a stored one: matched entries are kept and merged, unseen source entries are appended, and
 * a caller's counter is raised when anything changed. DBInit resets every record's visibility to
 * NotInit. ToString and UPnP_RefsToStringShort render the list as one line, which CompareTo also
 * uses for ordering.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using System.Runtime.Serialization;

namespace Fendavel.MInfraIS2.Info
{
    #region UPnP_Ref_List

    /// <summary>
    /// Only upnpdevices is a data contract member, so the lock object is not carried by the data
    /// contract and is made again on first access.
    /// </summary>
    [DataContract]
    [Serializable]
    public sealed class UPnP_RefList : IComparable
    {
        #region Master object

        /// <summary>
        /// Starts with a null list rather than an empty one, so ToString reports "List empty" and
        /// Add creates the list on first use.
        /// </summary>
        public UPnP_RefList()
        {
            lock (SyncRoot)
            {
                upnpdevices = null;
            }
        }

        #endregion


        #region List for real instance

        /// <summary>
        /// Pairs of UDN key and record, kept in insertion order. Lookups are linear scans by key,
        /// and Add keeps one entry per key.
        /// </summary>
        [DataMember(Order = 1)]
        public List<KeyValuePair<string, MInfraIS2.Info.UPnP_Ref>> upnpdevices { get; set; }

        #endregion

        object _SyncRoot;
        /// <summary>
        /// Created on first read; every method that reads or replaces upnpdevices locks on this
        /// object.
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

        public override string ToString()
        {
            string res;

            lock (SyncRoot)
            {
                // A null list prints as "List empty", while an empty list prints "Count: 0"
                // followed by nothing.
                if (upnpdevices != null)
                                        res = "Count: " + upnpdevices.Count.ToString() + UPnP_RefsToStringShort(this);
                else
                    res = "List empty";
            }

            return res;
        }

        int IComparable.CompareTo(object obj)
        {
            UPnP_RefList other = obj as UPnP_RefList;

            // Null, or any object that is not a UPnP_RefList, sorts before this instance.
            if (other == null)
                return 1;

            // Ordering compares the rendered summaries as strings, so two lists with the same
            // count and device text compare equal.
            return this.ToString().CompareTo(other.ToString());
        }

        #region Static functions

        public static string UPnP_RefsToStringShort(UPnP_RefList list)
        {
            var sb = new StringBuilder();
            string res = string.Empty;

            // A null list yields an empty string. ToString already holds this same lock, and a
            // thread may enter a Monitor lock it already holds.
            if (list != null)

            lock (list.SyncRoot)
            {
                if (list.upnpdevices != null)
                {
                    foreach (var listelement in list.upnpdevices)
                    {
                        // A null record prints as "null" with no "; " separator after it.
                        if (listelement.Value == null)
                        {
                            sb.Append("null");
                            continue;
                        }
                        sb.Append("UDN: ");
                        sb.Append(listelement.Value.UPnP_UDNRef);
                        sb.Append("/ ");
                        sb.Append(listelement.Value.DeviceEx.ToString());
                        sb.Append(listelement.Value.FriendlyName);
                        // Visibility is written out as a word, and any value outside the four
                        // handled cases prints as "Uknown Visibility".
                        sb.Append(listelement.Value.VisibilityOnUPnP == Visibility.Detected ? "Detected" :
                            (listelement.Value.VisibilityOnUPnP == Visibility.Error ? "Error" :
                                (listelement.Value.VisibilityOnUPnP == Visibility.NotDetected ? "Not Detected" :
                                    (listelement.Value.VisibilityOnUPnP == Visibility.NotInit ? "Not Initiated" : "Uknown Visibility"))));
                        sb.Append("; ");
                    }
                    res = sb.ToString();
                }
            }

            return res;
        }

        public void DBInit()
        {
            lock (SyncRoot)
            {
                if (upnpdevices != null)
                {
                    foreach (var device in upnpdevices)
                    {
                        // Every stored record is marked NotInit in place; the keys and the list
                        // itself are left unchanged.
                        device.Value.VisibilityOnUPnP = Visibility.NotInit;
                    }
                }
            }
        }
        /// <summary>
        /// Returns the list to keep and increments ChangesBitMask once whenever the stored side
        /// changes. A null target with a source returns the source, and a target with a null source
        /// returns null. When both exist, the target is merged in place through Merge, and the
        /// counter rises only if Merge returns true.
        /// </summary>
        public static UPnP_RefList MergeUPnP_RefList(UPnP_RefList target, UPnP_RefList source, ref int ChangesBitMask)
        {
            if (target == null)
            {
                if (source != null)
                {
                    target = source;

                    ChangesBitMask++;
                }
            }
            else
            {
                if (source == null)
                {
                    target = source;
                    ChangesBitMask++;
                }
                else
                {
                    if (target.Merge(source))
                        ChangesBitMask++;
                }
            }

            return target;
        }

        /// <summary>
        /// Merges source into this list in place and returns true when anything changed. If either
        /// list is null, it is replaced by the source's list. Otherwise, entries present in both
        /// are merged and kept, entries found only here are dropped, and entries found only in
        /// source are appended. Example: this holds A and B and source holds B and C, so the result
        /// is B (merged) then C, and true is returned because C is new.
        /// </summary>
        bool Merge(UPnP_RefList source)
        {
            bool res = false;

            lock (SyncRoot)
            {
                if (source.upnpdevices == null && (this.upnpdevices == null))
                { }
                else
                if (source.upnpdevices == null)
                {
                    upnpdevices = source.upnpdevices;
                    res = true;
                }
                else
                if (this.upnpdevices == null)
                {
                    upnpdevices = source.upnpdevices;
                    res = true;
                }
                else
                if (source.upnpdevices != null || this.upnpdevices != null)
                {
                    var newentries = new List<KeyValuePair<string, MInfraIS2.Info.UPnP_Ref>>();
                    int changes = 0;

                    // The nested scan costs the product of the two list sizes, and the first
                    // matching key wins.
                    foreach (var dev in this.upnpdevices)
                    {
                        foreach (var search in source.upnpdevices)
                        {
                            if (dev.Key == search.Key)
                            {
                                changes = dev.Value.Merge(search.Value);

                                if (changes != 0) res = true;

                                newentries.Add(dev);
                                break;
                            }
                        }
                    }
                    // An entry dropped from here is a change too.
                    if (newentries.Count != this.upnpdevices.Count)
                        res = true;
                    foreach (var newsource in source.upnpdevices)
                    {
                        bool found = false;

                        foreach (var newentry in this.upnpdevices)
                        {
                            if (newsource.Key == newentry.Key)
                            {
                                found = true;
                                break;
                            }
                        }
                        if (found) continue;

                        newentries.Add(new KeyValuePair<string, MInfraIS2.Info.UPnP_Ref>(newsource.Key, newsource.Value));
                        res = true;
                    }
                    // Replaces the list as a whole; the kept entries still refer to the same
                    // record objects, which were merged in place.
                    upnpdevices = newentries;
                }
            }
            return res;
        }

        /// <summary>
        /// The caller must hold SyncRoot. KeyValuePair is a struct, so List.Find returns a default
        /// pair with a null key when nothing matches, and that null key marks absence. An entry
        /// stored under a null key is therefore reported as not found.
        /// </summary>
        bool Find(string str, out MInfraIS2.Info.UPnP_Ref output)
        {
                        KeyValuePair<string, MInfraIS2.Info.UPnP_Ref> ret;

            try
            {
                ret = upnpdevices.Find(x => x.Key == str);

            if (ret.Key != null)
            {
                output = ret.Value;
                return true;
            }
            output = null;

            return false; }
            catch (ArgumentNullException) { output = null; return false; }
        }

        /// <summary>
        /// Returns null when the list is null or when no entry has this UDN.
        /// </summary>
        public UPnP_Ref Find(string UDN)
        {
            lock(SyncRoot)
            {
                UPnP_Ref value = null;

                if (upnpdevices != null)
                {
                    if (Find(UDN, out value))
                        { }
                    else
                        value = null;
                }

                return value;
            }
        }
        /// <summary>
        /// An entry whose UDN is already present is merged into the stored record and the change
        /// count is discarded. The stored object stays in the list and the new entry is not
        /// inserted.
        /// </summary>
        public void Add(UPnP_Ref entry)
        {
            lock(SyncRoot)
            {
                if (upnpdevices == null)
                    upnpdevices = new List<KeyValuePair<string, MInfraIS2.Info.UPnP_Ref>>();

                UPnP_Ref temp = null;
                if (Find(entry.UPnP_UDNRef, out temp))
                {
                    temp.Merge(entry);
                }
                else
                {
                    upnpdevices.Add(new KeyValuePair<string, MInfraIS2.Info.UPnP_Ref>(entry.UPnP_UDNRef, entry));
                }
            }
        }

        #endregion

    }

    #endregion
}
