using System;
using Fendavel.MInfraIS2.Info;
using Fendavel.MSystemHlp;
using Xunit;

namespace Fendavel.MInfraIS2.Tests
{
    public class IPMacMergeTests
    {
        [Fact]
        public void SecondScanOfOneHostMergesTheNewIP()
        {
            var mac = new MACAddress("00-11-22-33-44-55");
            var stored = new CMIOB_IPMac(mac, MACAddress.Null) { IPAddress = "192.0.2.5" };
            var scan = new CMIOB_IPMac(mac, MACAddress.Null) { IPAddress = "192.0.2.7" };

            Assert.True(stored.DBEqual(scan));
            Assert.NotEqual(0, stored.Merge(scan));
            Assert.Equal("192.0.2.7", stored.IPAddress);
        }
    }
}
