/*
 * Folds a second scan of the same machine into a stored CMIOB_ComputerExtended. The share-name
 * array, each local share's connected computers and the mapped drives are merged, and merging an
 * equal scan counts nothing. The second test shows that a share whose texts are null still merges
 * and that a mapped drive takes a new file system.
 */
using System;
using System.Linq;
using Fendavel.MInfraIS2.Info;
using Xunit;

namespace Fendavel.MInfraIS2.Tests
{
    public class ComputerExtendedTests
    {
        static readonly Guid Machine = Guid.NewGuid();

        /// <summary>
        /// Builds a record for Machine with one share "Data" at C:\Data and one drive Z:. Callers
        /// vary only the share names, the connected computers and the drive label.
        /// </summary>
        static CMIOB_ComputerExtended Scan(string[] shareNames, string[] connectedComputers, string driveLabel)
        {
            var scan = new CMIOB_ComputerExtended(Machine) { User = "anna", MachineName = "PC-1", Wind32_ShareList = shareNames };
            var share = new Local_Share { Name = "Data", Path = @"C:\Data" };
            share.ConCompList.ConDataList = connectedComputers;
            scan.LocShareList.LocalShares = new[] { share };
            scan.LocDriveList.LocalDrives = new[] { new Local_Mapped_Drive { DeviceID = "Z:", VolumeName = driveLabel } };
            return scan;
        }

        [Fact]
        public void SharesConnectionsAndMappedDrivesAreMerged()
        {
            CMIOB_ComputerExtended stored = Scan(new[] { "Data" }, new[] { "PC-2", "PC-3" }, "Old");
            CMIOB_ComputerExtended scan = Scan(new[] { "Data", "Print$" }, new[] { "PC-3", "PC-4" }, "New");

            Assert.True(stored.DBEqual(scan));
            // The three differences are the share list gaining Print$, Data's connections going
            // from PC-2, PC-3 to PC-3, PC-4, and Z:'s label going from Old to New. The merge
            // counts 3.
            Assert.Equal(3, stored.Merge(scan));
            Assert.Equal(new[] { "Data", "Print$" }, stored.Wind32_ShareList);
            Local_Share share = Assert.Single(stored.LocShareList.LocalShares);
            Assert.Equal(new[] { "PC-3", "PC-4" }, share.ConCompList.ConDataList);
            // The share is flagged changed because its list of connected computers differed.
            Assert.True(share.Local_Share_changed);
            Assert.Equal("New", Assert.Single(stored.LocDriveList.LocalDrives).VolumeName);

            // A scan equal to what is now stored adds no changes.
            Assert.Equal(0, stored.Merge(Scan(new[] { "Data", "Print$" }, new[] { "PC-3", "PC-4" }, "New")));
        }

        [Fact]
        public void ShareWithNullTextsMergesAndDriveTakesTheNewFileSystem()
        {
            // Every text of this share is null. The merge below must cope with that, and it leaves
            // Description as string.Empty.
            var blank = new Local_Share { Name = null, Path = null, Description = null, Status = null, FreeSpace = null, CurrentConnectedUser = null };
            var shares = new Local_Share_List { LocalShares = new[] { blank } };
            // merge_Share_Lists returns true here, and the list ends with the null-named share
            // followed by "Data".
            Assert.True(shares.merge_Share_Lists(new Local_Share_List { LocalShares = new[] { new Local_Share { Name = null }, new Local_Share { Name = "Data" } } }));
            Assert.Equal(new[] { null, "Data" }, shares.LocalShares.Select(s => s.Name));
            Assert.Equal(string.Empty, blank.Description);

            var drive = new Local_Mapped_Drive { DeviceID = "Z:", FileSystem = "NTFS" };
            // A differing FileSystem counts one change, and the stored drive takes the source's
            // value.
            Assert.Equal(1, drive.Merge(new Local_Mapped_Drive { DeviceID = "Z:", FileSystem = "exFAT" }));
            Assert.Equal("exFAT", drive.FileSystem);
        }
    }
}
