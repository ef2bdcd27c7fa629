/*
 * Checks three things about Adapter_RefList. Add puts the given adapter id first and leaves one
 * entry per id. DBInit drops the short id and resets the entries it keeps. The detected queries
 * pass over one named adapter and over entries not yet processed.
 */
using System.Linq;
using Fendavel.MInfraIS2.Info;
using Xunit;
using static Fendavel.MInfraIS2.Tests.Records;

namespace Fendavel.MInfraIS2.Tests
{
    public class AdapterRefListTests
    {
        /// <summary>
        /// Builds an entry at T1 that is Detected on Gateway. processed defaults to true, so the
        /// entry counts in the detected queries unless a caller passes false.
        /// </summary>
        static Adapter_Ref Ref(string id, bool processed = true)
        {
            return new Adapter_Ref(id, T1, Visibility.Detected, Gateway, processed, "mac", "192.0.2.2", "mask");
        }

        [Fact]
        public void AddPutsTheEntryFirstAndDropsLaterDuplicates()
        {
            // "A" sits at positions 1 and 3. After Add the new "A" comes first, X and Y keep their
            // order, and both older "A" entries are gone.
            var list = new Adapter_RefList { adapters = new[] { Ref("X"), Ref("A"), Ref("Y"), Ref("A") } };

            // The new values replace the old ones, as the check on IPAdapterLastSeen_Ref shows
            // with 192.0.2.3.
            list.Add("A", T2, Visibility.NotDetected, Gateway, false, "mac", "192.0.2.3", "mask");
            Assert.Equal(new[] { "A", "X", "Y" }, list.adapters.Select(a => a.DeviceIDAdapterLastSeen_Ref));
            Assert.Equal("192.0.2.3", list.adapters[0].IPAdapterLastSeen_Ref);
        }

        [Fact]
        public void DBInitDropsShortIdsAndResetsTheOthers()
        {
            var list = new Adapter_RefList { adapters = new[] { Ref(AdapterId), Ref("{short}"), Ref(AdapterId.ToLowerInvariant()) } };

            list.DBInit();
            Assert.Equal(new[] { AdapterId, AdapterId.ToLowerInvariant() }, list.adapters.Select(a => a.DeviceIDAdapterLastSeen_Ref));
            // Every kept entry is reset to WasInitialDetectProcessed false and visibility NotInit.
            // The lowercase copy of AdapterId survives, so the ids are not matched without case
            // here.
            Assert.All(list.adapters, a => Assert.Equal((false, Visibility.NotInit), (a.WasInitialDetectProcessed, a.IPMacVisibilityOnAdapter)));
        }

        [Fact]
        public void DetectedQueriesSkipTheExcludedAdapterAndUnprocessedEntries()
        {
            // "self" is the excluded adapter and "new" is unprocessed, so neither query finds
            // anything until the processed "other" entry is added.
            var list = new Adapter_RefList { adapters = new[] { Ref("self"), Ref("new", processed: false) } };
            Assert.False(list.IsDetectedStillInList("self"));
            Assert.Empty(list.GetDetectedOnAdapter("self"));

            list.Add("other", T2, Visibility.Detected, Gateway, true, "mac", "192.0.2.3", "mask");
            Assert.True(list.IsDetectedStillInList("self"));
            Assert.Equal(new[] { "other" }, list.GetDetectedOnAdapter("self").Select(a => a.DeviceIDAdapterLastSeen_Ref));
        }
    }
}
