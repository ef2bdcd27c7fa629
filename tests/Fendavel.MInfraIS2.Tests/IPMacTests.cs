/*
 * Covers CMIOB_IPMac. The identity is an MD5 over the MAC and the unit id, which DBEqual and
 * VerifyMd5Hash4 check. Merging a second scan counts its changes and derives the host's Changes
 * from its gateways. The host's visibility changes are stamped per gateway. DBInit fills in and
 * resets a record read back from serialization.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Fendavel.MInfraIS2.Info;
using Fendavel.MSystemHlp;
using Xunit;
using static Fendavel.MInfraIS2.Tests.Records;

namespace Fendavel.MInfraIS2.Tests
{
    public class IPMacTests
    {
        /// <summary>
        /// Gives the lowercase hex MD5 of the UTF-8 text, the form that MacHash holds.
        /// </summary>
        static string Md5(string text)
        {
            return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(text))).ToLowerInvariant();
        }

        [Fact]
        public void HostIdentityIsTheHashOverMacAndUnitId()
        {
            var unit = new MACAddress("00-11-22-33-44-66");
            var host = new CMIOB_IPMac(Mac, unit);

            // The hash input is both addresses as twelve hex digits joined by " -- ". Here that is
            // 001122334455 for Mac and 001122334466 for the unit.
            Assert.Equal(Md5("001122334455 -- 001122334466"), host.MacHash);
            Assert.True(host.VerifyMd5Hash4(Mac, unit));
            Assert.False(host.VerifyMd5Hash4(Mac, MACAddress.Null));
            // DBEqual goes by that identity. The same MAC with another unit id is a different
            // host.
            Assert.True(host.DBEqual(new CMIOB_IPMac(Mac, unit)));
            Assert.False(host.DBEqual(new CMIOB_IPMac(Mac, MACAddress.Null)));
        }

        [Fact]
        public void NullUnitIdHashesTheMacTwiceAndVerifyIgnoresCase()
        {
            var host = new CMIOB_IPMac(Mac, MACAddress.Null);
            // With MACAddress.Null as unit id the hash text repeats the MAC rather than using
            // zeros.
            Assert.Equal(Md5("001122334455 -- 001122334455"), host.MacHash);

            host.MacHash = host.MacHash.ToUpperInvariant();
            // VerifyMd5Hash4 still matches after the stored hash is uppercased, so the comparison
            // ignores case.
            Assert.True(host.VerifyMd5Hash4(Mac, MACAddress.Null));
        }

        [Fact]
        public void SecondScanOfOneHostIsFoldedIntoTheStoredRecord()
        {
            CMIOB_IPMac stored = Host("192.0.2.5", "1", T1);
            CMIOB_IPMac scan = Host("192.0.2.7", "2", T2);

            Assert.True(stored.DBEqual(scan));
            // The scan differs in IP, T2, the share comment, HTTP title, HomePlug firmware,
            // adapter IP, update version, UPnP key and gateway time. These add up to 10 counted
            // changes.
            Assert.Equal(10, stored.Merge(scan));
            Assert.Equal("192.0.2.7", stored.IPAddress);
            Assert.Equal(T2, stored.LastSeenDateTime);
            Assert.Equal("2", stored.NBShareList.SharesEx.Single().Comment);
            Assert.Equal("2", stored.HttpInfo.StartPageTitle);
            Assert.Equal("2", stored.HomePlugInfo.PlcVersion.firmware);
            Assert.Equal("192.0.2.7", stored.Adapter_RefList.adapters.Single().IPAdapterLastSeen_Ref);
            Assert.Equal("2", stored.UpdateInfo.FWUpdateDeviceNewVersion);
            Assert.Equal("uuid:2", stored.UPnP_RefList.upnpdevices.Single().Key);
            Assert.Equal(T2, stored.Network_RefList.networks.Single().Value.LastChangeToDetected);
            // The host's Changes come from the merged gateway entries, not from the host's own
            // fields.
            Assert.Equal(IPMacChangeFlags.LastChangeToDetected, stored.Changes);

            // Merging an equal scan a second time counts nothing.
            Assert.Equal(0, stored.Merge(Host("192.0.2.7", "2", T2)));
        }

        /// <summary>
        /// The three cases are as follows. One gateway flagged Detected gives Detected. Two
        /// gateways both flagged Detected give none. One gateway flagged NotDetected plus one
        /// carrying both flags gives both.
        /// </summary>
        [Theory]
        [InlineData(new[] { IPMacChangeFlags.LastChangeToDetected }, IPMacChangeFlags.LastChangeToDetected)]
        [InlineData(new[] { IPMacChangeFlags.LastChangeToDetected, IPMacChangeFlags.LastChangeToDetected }, IPMacChangeFlags.none)]
        [InlineData(new[] { IPMacChangeFlags.LastActiveChangeToNotDetected, IPMacChangeFlags.LastChangeToDetected | IPMacChangeFlags.LastActiveChangeToNotDetected },
            IPMacChangeFlags.LastChangeToDetected | IPMacChangeFlags.LastActiveChangeToNotDetected)]
        public void HostChangesComeFromTheDetectedGateways(IPMacChangeFlags[] gateways, IPMacChangeFlags expected)
        {
            var stored = new CMIOB_IPMac(Mac, MACAddress.Null);
            var scan = new CMIOB_IPMac(Mac, MACAddress.Null);
            // Keys run gw0, gw1, and each entry is Detected at T1 and already processed.
            scan.Network_RefList.networks = gateways.Select((flags, no) => new KeyValuePair<string, Network_Ref>("gw" + no,
                new Network_Ref("gw" + no, Visibility.Detected, T1, true) { Changes = flags })).ToList();

            stored.Merge(scan);
            Assert.Equal(expected, stored.Changes);
        }

        [Fact]
        public void GatewayVisibilityStampsTheHostTransitions()
        {
            var host = new CMIOB_IPMac(Mac, MACAddress.Null);

            // With addEntry true an unknown gateway gets an entry, and the host takes Detected
            // with LastChangeToDetected stamped to T1.
            host.ChangeLastVisibleState2Detected(T1, Gateway, true);
            Assert.Equal(Visibility.Detected, host.LastVisibleState);
            Assert.Equal(T1, host.LastChangeToDetected);

            // It returns true because the entry exists. The host and the entry turn NotDetected,
            // LastActiveChangeToNotDetected becomes T2 and LastChangeToDetected keeps T1.
            Assert.True(host.ChangeLastVisibleState2NotDetect(T2, Gateway, false));
            Assert.Equal(Visibility.NotDetected, host.LastVisibleState);
            Assert.Equal(T2, host.LastActiveChangeToNotDetected);
            Assert.Equal(T1, host.LastChangeToDetected);
            Assert.Equal(Visibility.NotDetected, host.Network_RefList.networks.Single().Value.VisibleState);
        }

        [Fact]
        public void UnknownGatewayWithoutAddEntryChangesNothing()
        {
            var host = new CMIOB_IPMac(Mac, MACAddress.Null);

            // With addEntry false no entry is made. networks stays null, the host stays NotInit,
            // and NotDetect returns false.
            host.ChangeLastVisibleState2Detected(T1, Gateway, false);
            Assert.False(host.ChangeLastVisibleState2NotDetect(T1, Gateway, false));
            Assert.Null(host.Network_RefList.networks);
            Assert.Equal(Visibility.NotInit, host.LastVisibleState);
        }

        [Fact]
        public void EmptyGatewayUsesTheNullMacKeyAndRepeatedDetectionKeepsTheFirstTime()
        {
            var host = new CMIOB_IPMac(Mac, MACAddress.Null);

            // An empty and a null gateway both key on MACAddress.Null's text, so one entry
            // results. The second detection moves LastSeenDateTime to T2 but keeps the first
            // LastChangeToDetected, T1.
            host.ChangeLastVisibleState2Detected(T1, "", true);
            host.ChangeLastVisibleState2Detected(T2, null, true);
            var entry = Assert.Single(host.Network_RefList.networks);
            Assert.Equal(MACAddress.Null.ToString(), entry.Key);
            Assert.Equal(T1, entry.Value.LastChangeToDetected);
            Assert.Equal(T2, entry.Value.LastSeenDateTime);
            Assert.Equal(T1, host.LastChangeToDetected);
        }

        [Fact]
        public void LoadedHostIsSeededAndResetByDBInit()
        {
            CMIOB_IPMac host = Host("192.0.2.5", "1", T1);
            // The host goes into the round trip without a gateway list. After DBInit the loaded
            // copy holds a single Gateway entry that is Detected and unprocessed.
            host.Network_RefList = null;

            CMIOB_IPMac loaded = RoundTrip(host);
            loaded.DBInit();

            // The hash and the MAC come through serialization intact.
            Assert.True(loaded.VerifyMd5Hash4(Mac, MACAddress.Null));
            Assert.Equal(Mac.ToString(), loaded.MacAddress.ToString());

            var gateway = Assert.Single(loaded.Network_RefList.networks);
            Assert.Equal(Gateway, gateway.Key);
            Assert.Equal(Visibility.Detected, gateway.Value.VisibleState);
            Assert.False(gateway.Value.WasInitialDetectProcessed);
            // DBInit resets the adapter and UPnP entries to unprocessed and NotInit, sets the
            // update version to empty and clears SharesEx.
            var adapter = Assert.Single(loaded.Adapter_RefList.adapters);
            Assert.False(adapter.WasInitialDetectProcessed);
            Assert.Equal(Visibility.NotInit, adapter.IPMacVisibilityOnAdapter);
            Assert.Equal(Visibility.NotInit, loaded.UPnP_RefList.upnpdevices.Single().Value.VisibilityOnUPnP);
            Assert.Equal(string.Empty, loaded.UpdateInfo.FWUpdateDeviceNewVersion);
            Assert.Null(loaded.NBShareList.SharesEx);
        }

        [Fact]
        public void LoadedHostWithoutListsGetsThemFromDBInit()
        {
            CMIOB_IPMac host = Host("192.0.2.5", "1", T1);
            // With these lists null, DBInit builds the adapter list from
            // DeviceIDAdapterLastSeen_Ref and creates the share, printer and update records.
            host.DeviceIDAdapterLastSeen_Ref = AdapterId;
            host.Adapter_RefList = null;
            host.UpdateInfo = null;
            host.NBShareList = null;
            host.NBPrinter = null;

            CMIOB_IPMac loaded = RoundTrip(host);
            loaded.DBInit();

            Assert.Equal(AdapterId, Assert.Single(loaded.Adapter_RefList.adapters).DeviceIDAdapterLastSeen_Ref);
            Assert.Null(loaded.NBShareList.SharesEx);
            Assert.Null(loaded.NBPrinter.SharesEx);
            Assert.Equal(string.Empty, loaded.UpdateInfo.FWUpdateDeviceNewVersion);
        }
    }
}
