/*
 * Checks that merging UPnP device records reaches into their embedded devices and into the
 * service, icon and DLNA document lists inside them. It also checks that the UDN-keyed reference
 * list folds a repeated UDN into the entry it already holds.
 */
using Fendavel.MInfraIS2.Info;
using Xunit;

namespace Fendavel.MInfraIS2.Tests
{
    public class UPnPTests
    {
        /// <summary>
        /// Every device shares one UDN and one embedded device type. The version goes only into
        /// SCPDURL, MimeType and DevCapability, so two versions differ there and in the IP.
        /// </summary>
        static CMIOB_UPnPDevice Device(string ip, string version)
        {
            var device = new CMIOB_UPnPDevice("uuid:tv") { IPAddress = ip, DocumentURL = "http://192.0.2.9/desc.xml" };
            device.EmbeddedDevices.Devices = new[] { new UPnPEmbeddedDevice {
                DeviceTypeURI = "urn:schemas-upnp-org:device:MediaRenderer:1",
                Services = new UPnPServiceList { Services = new[] { new UPnPService { Id = "urn:upnp-org:serviceId:AVTransport", SCPDURL = "/avt" + version } } },
                IconList = new UPnPIconList { Icons = new[] { new UPnPIcon { URL = "/icon.png", MimeType = "image/png" + version } } },
                DLNADeviceDocs = new DLNADeviceDocList { DeviceDocs = new[] { new DLNADeviceDoc { DevClass = "DMR", DevCapability = "v" + version } } } } };
            return device;
        }

        [Fact]
        public void DeviceMergeWalksIntoEmbeddedDevicesAndTheirLists()
        {
            CMIOB_UPnPDevice stored = Device("192.0.2.9", "1");

            // DBEqual still matches even though the IP address differs.
            Assert.True(stored.DBEqual(Device("192.0.2.10", "2")));
            Assert.Equal(2, stored.Merge(Device("192.0.2.10", "2")));
            // The embedded device is merged in place rather than added beside the old one.
            UPnPEmbeddedDevice embedded = Assert.Single(stored.EmbeddedDevices.Devices);
            Assert.Equal("/avt2", embedded.Services.Services[0].SCPDURL);
            Assert.Equal("image/png2", embedded.IconList.Icons[0].MimeType);
            Assert.Equal("v2", embedded.DLNADeviceDocs.DeviceDocs[0].DevCapability);

            // Once every value has been taken over, merging the same device again reports no
            // change.
            Assert.Equal(0, stored.Merge(Device("192.0.2.10", "2")));
        }

        [Fact]
        public void RefListAddMergesAKnownUdnAndFindReturnsIt()
        {
            var list = new UPnP_RefList();
            Assert.Null(list.Find("uuid:tv"));

            var tv = new UPnP_Ref("uuid:tv") { FriendlyName = "TV" };
            list.Add(tv);
            // This UDN is already known, so Add updates the stored tv rather than adding a second
            // entry. That leaves two entries, and Find returns the first instance.
            list.Add(new UPnP_Ref("uuid:tv") { FriendlyName = "Living room TV" });
            list.Add(new UPnP_Ref("uuid:nas"));

            Assert.Same(tv, list.Find("uuid:tv"));
            Assert.Equal("Living room TV", tv.FriendlyName);
            Assert.Equal(2, list.upnpdevices.Count);
        }
    }
}
