/*
 * Checks the IFirmwareDescriptor views. HttpInfoSpecial over a host's HttpInfo appears once
 * IsSpecialDetect is set and names the Speedport W 100 for its type, and a null or unknown type
 * reads as none with "-". HomePlugInfo reports PowerDevices with its PLC maker and firmware.
 * Setting SpecialType through the view writes the name back and resets Device.
 */
using Fendavel.MInfraIS2.Info;
using Fendavel.MSystemHlp;
using Fendavel.MSystemHlp.DTAG.Firmware;
using Xunit;

namespace Fendavel.MInfraIS2.Tests
{
    public class FirmwareTests
    {
        static (string, string, string) Describe(IFirmwareDescriptor descriptor)
        {
            return (descriptor.ProductClass, descriptor.ModelName, descriptor.FirmwareVersion);
        }

        [Fact]
        public void SpecialHttpDevicesAndHomePlugsDescribeTheirFirmware()
        {
            var host = new CMIOB_IPMac(Records.Mac, MACAddress.Null);
            host.HttpInfo = new HttpInfo { StartPageContentType = "1.2" };
            // While IsSpecialDetect is false the host exposes no special view.
            Assert.Null(host.HttpInfoSpecial);

            host.HttpInfo.IsSpecialDetect = true;
            host.HttpInfo.SpecialType = "Speedport_W_100_Repeater";
            // The firmware version is taken from HttpInfo.StartPageContentType, here "1.2".
            Assert.Equal(("Router", "Speedport W 100", "1.2"), Describe(host.HttpInfoSpecial));

            // A HomePlugInfo without PlcInfo or PlcVersion reports "unbekannt" for both model and
            // firmware.
            Assert.Equal(("PowerDevices", "unbekannt", "unbekannt"), Describe(new HomePlugInfo()));
            var plug = new HomePlugInfo { PlcInfo = new PlcInfo { mfg = "PLC 200" }, PlcVersion = new PlcVersion { firmware = "5.1" } };
            Assert.Equal(("PowerDevices", "PLC 200", "5.1"), Describe(plug));

            // The name check is case-sensitive, and null gives false.
            Assert.True(HomePlugInfo.IsTelekomSpeedportDuo100("Telekom-SPEED100"));
            Assert.False(HomePlugInfo.IsTelekomSpeedportDuo100("telekom-speed100"));
            Assert.False(HomePlugInfo.IsTelekomSpeedportDuo100(null));
        }

        [Theory]
        [InlineData(null)]
        [InlineData("Speedport_W_999")]
        public void NullOrUnknownSpecialTypeReadsAsNone(string specialType)
        {
            var special = new HttpInfoSpecial(new HttpInfo { SpecialType = specialType });
            Assert.Equal(HTTPSpecialDetectType.none, special.SpecialType);
            Assert.Equal(("-", "-", "-"), Describe(special));
        }

        [Fact]
        public void SettingTheSpecialTypeResetsTheDeviceType()
        {
            var info = new HttpInfo { Device = (HTTPDeviceType)1 };
            // The setter stores the enum's name in info.SpecialType and sets info.Device back to
            // none.
            new HttpInfoSpecial(info).SpecialType = HTTPSpecialDetectType.Speedport_W_100_Repeater;
            Assert.Equal((HTTPDeviceType.none, "Speedport_W_100_Repeater"), (info.Device, info.SpecialType));
        }
    }
}
