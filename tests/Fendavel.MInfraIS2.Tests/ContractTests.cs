/*
 * Checks the WCF and data contracts. ContractDescription.GetContract must describe IClientInfo
 * with IClientInfoCallback as its callback and a Command operation. Each record in RecordKinds is
 * written with DataContractSerializer, passed through RoundTrip and written again, and both XML
 * texts must match.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.ServiceModel.Description;
using System.Xml;
using Fendavel.MInfraIS2.Info;
using Fendavel.MSystemHlp;
using Xunit;
using static Fendavel.MInfraIS2.Tests.Records;

namespace Fendavel.MInfraIS2.Tests
{
    public class ContractTests
    {
        [Fact]
        public void ServiceContractBuildsWithItsCallbackContract()
        {
            // GetContract reads the service contract from its attributes, so a contract WCF cannot
            // describe fails the test at this line.
            ContractDescription contract = ContractDescription.GetContract(typeof(IClientInfo));
            Assert.Equal(typeof(IClientInfoCallback), contract.CallbackContractType);
            Assert.Contains(contract.Operations, operation => operation.Name == "Command");
        }

        /// <summary>
        /// Each record fills nested members so the round trip must carry them. These are shares and
        /// drives, embedded UPnP devices with services, proxy settings, a dictionary of lists and a
        /// scan mode.
        /// </summary>
        public static IEnumerable<object[]> RecordKinds()
        {
            yield return new object[] { Host("192.0.2.5", "1", T1) };
            var computer = new CMIOB_ComputerExtended(Guid.NewGuid()) { User = "anna", Wind32_ShareList = new[] { "Data" } };
            computer.LocShareList.LocalShares = new[] { new Local_Share { Name = "Data" } };
            computer.LocDriveList.LocalDrives = new[] { new Local_Mapped_Drive { DeviceID = "Z:" } };
            yield return new object[] { computer };
            var device = new CMIOB_UPnPDevice("uuid:tv") { IPAddress = "192.0.2.9" };
            device.EmbeddedDevices.Devices = new[] { new UPnPEmbeddedDevice { DeviceTypeURI = "urn:x", Services = new UPnPServiceList { Services = new[] { new UPnPService { Id = "s" } } } } };
            yield return new object[] { device };
            yield return new object[] { new CMIOB_MedienCenter("anna") { quotaUsed = 20 } };
            yield return new object[] { new StartScanParams { UserName = "anna", UserProxySettings = new InternetProxySettings { Flags = 2 },
                HotspotSsidsManual = new Dictionary<string, List<string>> { { "Cafe", new List<string> { "cafe-wifi" } } },
                ScanningMode = new ServiceScanModeParams { ScanMode = ScanningModus.OnDemand, OnDemandRepeatCount = 3 } } };
            yield return new object[] { new ServiceScanState { ScanModeParams = new ServiceScanModeParams(), MasterSetNotInSync = true } };
        }

        /// <summary>
        /// Serializes with the record's runtime type. The inner using disposes the XmlWriter first
        /// so that it flushes into the StringWriter before ToString reads it.
        /// </summary>
        static string Xml(object record)
        {
            var serializer = new DataContractSerializer(record.GetType());
            using (var writer = new StringWriter())
            {
                using (var xml = XmlWriter.Create(writer))
                    serializer.WriteObject(xml, record);
                return writer.ToString();
            }
        }

        [Theory]
        [MemberData(nameof(RecordKinds))]
        public void EachRecordKindComesBackWholeFromADataContractRoundTrip(object record)
        {
            // Comparing XML texts needs no Equals on the records. Any member the round trip loses
            // or changes shows up as a text difference.
            Assert.Equal(Xml(record), Xml(RoundTrip(record)));
        }
    }
}
