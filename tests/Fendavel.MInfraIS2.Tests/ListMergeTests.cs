/*
 * Checks that each keyed list type in the info records merges a scanned list into a stored one by
 * the same rules. AssertKeyedListMerge runs one shared scenario through four delegates per type:
 * build an entry from a key and a version, wrap entries in a list, merge and report a change, and
 * read entries back. Merges that count changes through a ref int go through Counted to reach the
 * (list, changed) shape. Merges that return a bool on the store are paired with the store itself.
 * Further facts cover effects of one list type only, such as change flags, share hashes and
 * connection-data order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Fendavel.MInfraIS2.Info;
using Xunit;
using static Fendavel.MInfraIS2.Tests.Records;

namespace Fendavel.MInfraIS2.Tests
{
    public class ListMergeTests
    {
        /// <summary>
        /// The rules every keyed list merge keeps. item(key, version) makes an entry, list wraps
        /// entries (null: a list without entries), merge folds a source (or null) into a store and
        /// says whether it changed, items reads the entries back (null for none).
        /// </summary>
        static void AssertKeyedListMerge<TList, TItem>(Func<string, int, TItem> item, Func<TItem[], TList> list,
            Func<TList, TList, (TList, bool)> merge, Func<TList, IEnumerable<TItem>> items)
        {
            // b and newB share key "b" but differ in version, while c has a key the store lacks.
            TItem b = item("b", 1), newB = item("b", 2), c = item("c", 1);
            (TList merged, bool changed) = merge(list(new[] { item("a", 1), b }), list(new[] { newB, c }));
            Assert.True(changed);
            // The result must hold b itself, not newB, followed by c.
            Assert.Equal(new[] { b, c }, items(merged));
            // b took newB's values in place: the same entries again are no change.
            Assert.False(merge(merged, list(new[] { item("b", 2), item("c", 1) })).Item2);
            // Dropping a stored entry is a change, even when the kept ones stay as they are.
            Assert.True(merge(list(new[] { item("a", 1), item("b", 1) }), list(new[] { item("b", 1) })).Item2);

            // Merging into a list without entries must adopt the source entries as they are.
            TItem[] adopted = { item("d", 1) };
            (TList fromNone, bool took) = merge(list(null), list(adopted));
            Assert.True(took);
            Assert.Equal(adopted, items(fromNone));

            (TList cleared, bool dropped) = merge(list(new[] { item("e", 1) }), default(TList));
            Assert.True(dropped);
            // Implementations may either return null or keep a list whose entries read back null,
            // so both outcomes pass.
            Assert.True(cleared == null || items(cleared) == null);
        }

        /// <summary>
        /// Any nonzero count means a change: for example, 1 gives true and 0 gives false.
        /// </summary>
        static (TList, bool) Counted<TList>(TList merged, int changes)
        {
            return (merged, changes != 0);
        }

        [Fact]
        public void AdapterReferences()
        {
            // Adapter entries are keyed by id, and the version only changes the last part of the
            // IP address.
            AssertKeyedListMerge((id, v) => new Adapter_Ref(id, T1, Visibility.Detected, Gateway, true, "mac", "192.0.2." + v, "mask"),
                refs => new Adapter_RefList { adapters = refs },
                (store, source) => { int n = 0; return Counted(Adapter_RefList.MergeAdapter_RefList(store, source, ref n), n); },
                l => l.adapters);
        }

        [Fact]
        public void NetworkReferences()
        {
            // Network entries are pairs keyed by the MAC string, and the version moves the
            // timestamp by v days. The ?. keeps a null array a null list.
            AssertKeyedListMerge((mac, v) => new KeyValuePair<string, Network_Ref>(mac, new Network_Ref(mac, Visibility.Detected, T1.AddDays(v), true)),
                nets => new Network_RefList { networks = nets?.ToList() },
                (store, source) => { int n = 0; return Counted(Network_RefList.MergeNetwork_RefList(store, source, ref n), n); },
                l => l.networks);
        }

        [Fact]
        public void NewNetworkReferencesGetTheirFlagsFromTheirTimestamps()
        {
            var store = new Network_RefList { networks = new List<KeyValuePair<string, Network_Ref>>() };
            var seen = new Network_Ref(Gateway, Visibility.Detected, T1, true) { LastActiveChangeToNotDetected = T2 };
            store.Merge(new Network_RefList { networks = new List<KeyValuePair<string, Network_Ref>> { new KeyValuePair<string, Network_Ref>(Gateway, seen) } });
            // A reference added to the store gets its Changes flags from the timestamps it
            // carries: LastActiveChangeToNotDetected is set, so that flag joins
            // LastChangeToDetected.
            Assert.Equal(IPMacChangeFlags.LastChangeToDetected | IPMacChangeFlags.LastActiveChangeToNotDetected, seen.Changes);
        }

        [Fact]
        public void UPnPReferences()
        {
            // UPnP references are stored as pairs keyed by their UDN, so items reads back the
            // Values and keeps a null list null.
            AssertKeyedListMerge((udn, v) => new UPnP_Ref(udn) { FriendlyName = "TV " + v },
                refs => new UPnP_RefList { upnpdevices = refs?.Select(r => new KeyValuePair<string, UPnP_Ref>(r.UPnP_UDNRef, r)).ToList() },
                (store, source) => { int n = 0; return Counted(UPnP_RefList.MergeUPnP_RefList(store, source, ref n), n); },
                l => l.upnpdevices?.Select(kvp => kvp.Value));
        }

        [Fact]
        public void NetBiosShares()
        {
            // A share list carries both the SharesEx objects and the Shares name array, built here
            // to agree.
            AssertKeyedListMerge((name, v) => new NBShare(name) { Comment = "v" + v },
                shares => new NBShareList { SharesEx = shares, Shares = shares?.Select(s => s.Name).ToArray() },
                (store, source) => { int n = 0; return Counted(NBShareList.MergeNBShareList(store, source, ref n), n); },
                l => l.SharesEx);
        }

        [Fact]
        public void AdoptedSeenSharesAreStampedAsDetectedAndHashed()
        {
            var seen = new NBShare("Public") { IsSeen = true, LastSeenDateTime = T1 };
            var source = new NBShareList { SharesEx = new[] { seen, new NBShare("Hidden") } };
            int changes = 0;

            // With no store, the source instance itself is returned and counted as one change.
            Assert.Same(source, NBShareList.MergeNBShareList(null, source, ref changes));
            Assert.Equal(1, changes);
            // Only the seen share is stamped: its LastChangeToDetected takes LastSeenDateTime, and
            // the unseen share keeps none.
            Assert.Equal((T1, NBShareChangeFlags.LastChangeToDetected), (seen.LastChangeToDetected, seen.Changes));
            Assert.Equal(NBShareChangeFlags.none, source.SharesEx[1].Changes);
            Assert.Equal(NBShareList.GenerateShareHash(source.SharesEx), source.SharesHash);
        }

        [Fact]
        public void ShareChangedOnlyInSizesOrSeenIsCopiedAndReportedAsAChange()
        {
            var stored = new NBShare("Public") { TotalNumBytes = 100 };
            var store = new NBShareList { SharesEx = new[] { stored } };
            int changes = 0;

            // The shares differ only in TotalNumBytes (100 to 200) and IsSeen. The stored object
            // must still take both values and count one change.
            NBShareList.MergeNBShareList(store, new NBShareList { SharesEx = new[] { new NBShare("Public") { TotalNumBytes = 200, IsSeen = true } } }, ref changes);
            Assert.Equal(1, changes);
            Assert.Equal((200L, true), (stored.TotalNumBytes, stored.IsSeen));
        }

        [Fact]
        public void LocalShares()
        {
            // These store methods return only a bool, so the store itself stands for the merged
            // list.
            AssertKeyedListMerge((name, v) => new Local_Share { Name = name, Description = "v" + v },
                shares => new Local_Share_List { LocalShares = shares },
                (store, source) => (store, store.merge_Share_Lists(source)),
                l => l.LocalShares);
        }

        [Fact]
        public void MappedDrives()
        {
            AssertKeyedListMerge((id, v) => new Local_Mapped_Drive { DeviceID = id, Description = "v" + v },
                drives => new Local_Mapped_Drive_List { LocalDrives = drives },
                (store, source) => (store, store.merge_Mapped_Drive_Lists(source)),
                l => l.LocalDrives);
        }

        [Fact]
        public void ConnectionDataKeepsTheStoredOrderAndAppendsNewOnes()
        {
            var store = new ConnectionData_List { ConDataList = new[] { "x", "y" } };

            Assert.True(store.merge_ConnectionData_List(new ConnectionData_List { ConDataList = new[] { "z", "y" } }));
            // From the store [x, y] and the source [z, y], x is dropped, y keeps its stored place
            // and z is appended, giving [y, z].
            Assert.Equal(new[] { "y", "z" }, store.ConDataList);
            Assert.False(store.merge_ConnectionData_List(new ConnectionData_List { ConDataList = new[] { "y", "z" } }));
            // A source without a list clears the store to null and counts as a change.
            Assert.True(store.merge_ConnectionData_List(new ConnectionData_List()));
            Assert.Null(store.ConDataList);
            Assert.True(store.merge_ConnectionData_List(new ConnectionData_List { ConDataList = new[] { "x" } }));
            Assert.Equal(new[] { "x" }, store.ConDataList);
            // The duplicate x in the source collapses to one entry, so the store is unchanged.
            Assert.False(store.merge_ConnectionData_List(new ConnectionData_List { ConDataList = new[] { "x", "x" } }));
            Assert.Equal(new[] { "x" }, store.ConDataList);
        }

        [Fact]
        public void EmbeddedDevices()
        {
            AssertKeyedListMerge((uri, v) => new UPnPEmbeddedDevice { DeviceTypeURI = uri, FriendlyName = "v" + v },
                devices => new UPnPEmbeddedDeviceList { Devices = devices },
                (store, source) => (store, store.Merge(source)),
                l => l.Devices);
        }

        [Fact]
        public void Services()
        {
            AssertKeyedListMerge((id, v) => new UPnPService { Id = id, SCPDURL = "/v" + v },
                services => new UPnPServiceList { Services = services },
                (store, source) => (store, store.Merge(source)),
                l => l.Services);
        }

        [Fact]
        public void Icons()
        {
            AssertKeyedListMerge((url, v) => new UPnPIcon { URL = url, Width = v },
                icons => new UPnPIconList { Icons = icons },
                (store, source) => (store, store.Merge(source)),
                l => l.Icons);
        }

        [Fact]
        public void DLNADocuments()
        {
            AssertKeyedListMerge((devClass, v) => new DLNADeviceDoc { DevClass = devClass, MajorVersion = v },
                docs => new DLNADeviceDocList { DeviceDocs = docs },
                (store, source) => (store, store.Merge(source)),
                l => l.DeviceDocs);
        }

        [Fact]
        public void PlcPhyRates()
        {
            // Only tx follows the version, so two versions differ in tx alone.
            AssertKeyedListMerge((mac, v) => new PlcPhyRate { PlcMac = mac, tx = 80 + v, rx = 77 },
                rates => new PlcPhyRateList { PlcPhyRates = rates },
                (store, source) => (store, store.Merge(source)),
                l => l.PlcPhyRates);
        }
    }
}
