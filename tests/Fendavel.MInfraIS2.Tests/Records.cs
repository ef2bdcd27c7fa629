using System;
using System.IO;
using System.Runtime.Serialization;
using Fendavel.MInfraIS2.Info;
using Fendavel.MSystemHlp;

namespace Fendavel.MInfraIS2.Tests
{
    /// <summary>
    /// Scans and stored records as the service builds them, and the data-contract round trip that
    /// stores and loads them.
    /// </summary>
    internal static class Records
    {
        internal static readonly DateTime T1 = new DateTime(2026, 12, 1, 10, 0, 0);
        internal static readonly DateTime T2 = new DateTime(2026, 12, 1, 10, 5, 0);
        internal static readonly MACAddress Mac = new MACAddress("00-11-22-33-44-55");
        internal const string AdapterId = "{4D36E972-E325-11CE-BFC1-08002BE10318}";
        internal const string Gateway = "00-AA-BB-CC-DD-01";

        /// <summary>
        /// One scan of the host at Mac: version stands in every nested part, so two versions
        /// differ in each of them.
        /// </summary>
        internal static CMIOB_IPMac Host(string ip, string version, DateTime seen)
        {
            var host = new CMIOB_IPMac(Mac, MACAddress.Null) { IPAddress = ip, Visibility = Visibility.Detected, LastSeenDateTime = seen };
            host.NBShareList.SharesEx = new[] { new NBShare("Public") { Comment = version } };
            host.NBShareList.Shares = new[] { "Public" };
            host.HttpInfo = new HttpInfo { StartPageTitle = version };
            host.HomePlugInfo = new HomePlugInfo { PlcVersion = new PlcVersion { firmware = version } };
            host.Adapter_RefList.Add(AdapterId, seen, Visibility.Detected, Gateway, true, "00-AA-BB-CC-DD-02", ip, "255.255.255.0");
            host.UpdateInfo.FWUpdateDeviceNewVersion = version;
            host.UPnP_RefList.Add(new UPnP_Ref("uuid:" + version) { VisibilityOnUPnP = Visibility.Detected });
            host.ChangeLastVisibleState2Detected(seen, Gateway, true);
            return host;
        }

        internal static T RoundTrip<T>(T record)
        {
            var serializer = new DataContractSerializer(record.GetType());
            using (var stream = new MemoryStream())
            {
                serializer.WriteObject(stream, record);
                stream.Position = 0;
                return (T)serializer.ReadObject(stream);
            }
        }
    }
}
