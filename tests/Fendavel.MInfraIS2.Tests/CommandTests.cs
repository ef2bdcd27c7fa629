/*
 * Sends every trigger of ClientCommandWrapper through a ClientInfoStandIn proxy and reads back
 * what IClientInfo received. In this test each trigger arrives as one Command call with the
 * wrapper's Guid, a ServiceCmd and two string parameters that may be null. Init, InitIF and
 * InittID change the target and the id between calls. The scanning-mode text is parsed back by
 * ServiceScanModeParams.Parse and ClientCommandWrapper.TryParse_ScanningMode.
 */
using System;
using System.Linq;
using System.Reflection;
using Fendavel.MInfraIS2.StandIn;
using Xunit;

namespace Fendavel.MInfraIS2.Tests
{
    public class CommandTests
    {
        /// <summary>
        /// Casts the four recorded arguments of each call to the Command shape. A recorded call
        /// with other argument types would throw InvalidCastException here, so this test expects
        /// only Command calls.
        /// </summary>
        static (string, Guid, ServiceCmd, string, string)[] Received(IClientInfo service)
        {
            return ((ClientInfoStandIn)service).Calls
                .Select(c => (c.Operation, (Guid)c.Args[0], (ServiceCmd)c.Args[1], (string)c.Args[2], (string)c.Args[3])).ToArray();
        }

        [Fact]
        public void EachTriggerReachesCommandWithTheWrapperIdAndItsParameters()
        {
            IClientInfo service = DispatchProxy.Create<IClientInfo, ClientInfoStandIn>();
            Guid id = Guid.NewGuid(), adapter = Guid.NewGuid();
            var mode = new ServiceScanModeParams { ScanMode = ScanningModus.OnDemand, OnDemandRepeatCount = 3 };
            var client = new ClientCommandWrapper(service, id);

            // Without a connection name both parameters go out null. With a name, the name fills
            // the first parameter.
            client.RasRefresh();
            client.RasRefresh("Office VPN");
            // The adapter Guid arrives as its ToString text in the first parameter, and the
            // profile name fills the second.
            client.WLanRefresh(adapter);
            client.WLanRefresh(adapter, "Home");
            client.ComputerExtendedShareListRefresh();
            client.ComputerExtendedDrivesListRefresh();
            // The combined flags arrive as "BlockWLanScan, BlockRouterScan", the text that
            // ToString gives for a [Flags] value.
            client.AdapterActionMode("adapter-1", ActionMode.BlockWLanScan | ActionMode.BlockRouterScan);
            client.RouterAcquireExtData("router-1");
            client.RouterAcquireDeviceInfoData("router-1");
            client.UPnPRefresh();
            // The mode goes out as mode.ToString() and triggerNow as bool's text, "True".
            // TryParse_ScanningMode reads this pair of texts back.
            client.ScanningMode(mode, true);

            Assert.Equal(new[] {
                ("Command", id, ServiceCmd.ForceRasRefresh, (string)null, (string)null),
                ("Command", id, ServiceCmd.ForceRasRefresh, "Office VPN", null),
                ("Command", id, ServiceCmd.ForceWLanRefresh, adapter.ToString(), null),
                ("Command", id, ServiceCmd.ForceWLanRefresh, adapter.ToString(), "Home"),
                ("Command", id, ServiceCmd.ForceComputerExtendedShareListRefresh, null, null),
                ("Command", id, ServiceCmd.ForceComputerExtendedDrivesListRefresh, null, null),
                ("Command", id, ServiceCmd.ForceAdapterActionMode, "adapter-1", "BlockWLanScan, BlockRouterScan"),
                ("Command", id, ServiceCmd.ForceRouterAcquireExtData, "router-1", null),
                ("Command", id, ServiceCmd.ForceRouterAcquireDeviceInfoData, "router-1", null),
                ("Command", id, ServiceCmd.ForceUPnPRefresh, null, null),
                ("Command", id, ServiceCmd.ForceScanningMode, mode.ToString(), "True"),
            }, Received(service));
        }

        [Fact]
        public void InitIFAndInittIDChangeWhereAndUnderWhichIdCommandsGo()
        {
            IClientInfo first = DispatchProxy.Create<IClientInfo, ClientInfoStandIn>();
            IClientInfo second = DispatchProxy.Create<IClientInfo, ClientInfoStandIn>();
            Guid firstId = Guid.NewGuid(), secondId = Guid.NewGuid();
            // The parameterless constructor leaves target and id unset, so Init must run before
            // the first trigger.
            var client = new ClientCommandWrapper();

            client.Init(first, firstId);
            client.UPnPRefresh();
            // InitIF swaps only the target, so this call still carries firstId but is recorded by
            // second. InittID then swaps only the id.
            client.InitIF(second);
            client.UPnPRefresh();
            client.InittID(secondId);
            client.UPnPRefresh();

            Assert.Equal(new[] { firstId }, Received(first).Select(c => c.Item2));
            Assert.Equal(new[] { firstId, secondId }, Received(second).Select(c => c.Item2));
        }

        [Fact]
        public void ScanningModeCommandIsReadBack()
        {
            // "OnDemand,3" with "True" comes back as OnDemand, a count of 3 and triggerNow true.
            Assert.True(ClientCommandWrapper.TryParse_ScanningMode("OnDemand,3", "True", out ServiceScanModeParams mode, out bool triggerNow));
            Assert.Equal((ScanningModus.OnDemand, 3, true), (mode.ScanMode, mode.OnDemandRepeatCount, triggerNow));
        }

        [Fact]
        public void UnknownModeIsRefusedWithTheDefaults()
        {
            // Parse throws ArgumentException for an unknown mode name. TryParse_ScanningMode
            // returns false instead and sets its out values to Auto, 0 and false.
            Assert.Throws<ArgumentException>(() => ServiceScanModeParams.Parse("Sometimes,3"));
            Assert.False(ClientCommandWrapper.TryParse_ScanningMode("Sometimes,3", "True", out ServiceScanModeParams mode, out bool triggerNow));
            Assert.Equal((ScanningModus.Auto, 0, false), (mode.ScanMode, mode.OnDemandRepeatCount, triggerNow));
        }

        /// <summary>
        /// The count is optional and is 0 when absent. Only the first count is read, so
        /// "OnDemand,2,9" gives 2.
        /// </summary>
        [Theory]
        [InlineData("OnDemand", ScanningModus.OnDemand, 0)]
        [InlineData("OnDemand,2,9", ScanningModus.OnDemand, 2)]
        public void ParseReadsTheModeAndAtMostOneCount(string text, ScanningModus scanMode, int count)
        {
            ServiceScanModeParams mode = ServiceScanModeParams.Parse(text);
            Assert.Equal((scanMode, count), (mode.ScanMode, mode.OnDemandRepeatCount));
        }
    }
}
