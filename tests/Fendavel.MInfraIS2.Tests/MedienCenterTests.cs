/*
 * Checks that a media-center account record matches others by user name alone, that Merge returns
 * the number of fields it changed, and that the copy constructor keeps the fields but gives the
 * copy its own ID.
 */
using Fendavel.MInfraIS2.Info;
using Xunit;

namespace Fendavel.MInfraIS2.Tests
{
    public class MedienCenterTests
    {
        [Fact]
        public void RecordIsMatchedByUserMergedAndCopied()
        {
            var stored = new CMIOB_MedienCenter("anna") { displayName = "Anna", quotaAvailable = 100 };
            var scan = new CMIOB_MedienCenter("anna") { displayName = "Anna B", quotaAvailable = 100, quotaUsed = 20, isValid = true };

            Assert.True(stored.DBEqual(scan));
            Assert.False(stored.DBEqual(new CMIOB_MedienCenter("Anna")));
            // displayName, quotaUsed and isValid differ and are counted, while the equal
            // quotaAvailable is not. Merging the same scan again therefore yields 0.
            Assert.Equal(3, stored.Merge(scan));
            Assert.Equal(0, stored.Merge(scan));

            var copy = new CMIOB_MedienCenter(stored);
            Assert.Equal(("anna", "Anna B", 100UL, 20UL, true), (copy.userName, copy.displayName, copy.quotaAvailable, copy.quotaUsed, copy.isValid));
            Assert.NotEqual(stored.ID, copy.ID);
        }
    }
}
