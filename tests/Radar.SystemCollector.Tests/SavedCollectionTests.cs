/*
 * Reads a saved collection document placed beside the test binaries and checks that
 * deserialization restores every section, including values derived from raw fields. It also checks
 * that writing the result again is stable, and that a flat port list is turned into one grouped
 * entry by the dedicated converter.
 */
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Radar.SystemCollector.Converters;
using Radar.SystemCollector.Entities;
using Radar.SystemCollector.Entities.Windows;
using Radar.SystemCollector.IXRITRA.Entities;
using Radar.SystemCollector.IXRITRA.Entities.Windows;
using Radar.SystemCollector.Windows.Rea.Implementation;
using Xunit;

namespace Radar.SystemCollector.Tests
{
    public class SavedCollectionTests
    {
        /// <summary>
        /// Read once for the class and shared by all three tests; the file has to be in the Data
        /// folder of the build output.
        /// </summary>
        private static readonly string SavedJson =
            File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "saved-collection.json"));

        [Fact]
        public void SavedCollectionIsReadBackWithEveryPartAndItsDerivedValues()
        {
            var saved = JsonConvert.DeserializeObject<WindowsReaDataCollector>(SavedJson);

            // Both times are expected back in UTC.
            Assert.Equal(new DateTime(2026, 11, 2, 8, 0, 0, DateTimeKind.Utc), saved.CollectionInfoData.StartDateTime);
            Assert.Equal(new DateTime(2026, 11, 2, 8, 20, 0, DateTimeKind.Utc), saved.CollectionInfoData.EndDateTime);
            Assert.Equal(2, saved.CollectionInfoData.DataFormatVersion);

            var os = saved.WindowsOsInfoData;
            // Type, update method and agent version are derived from raw fields in the file, and
            // the hostname combines computer name and domain.
            Assert.Equal("6.3.17763", os.Version);
            Assert.Equal("APP01.corp.example", os.Hostname);
            Assert.Equal("Server", os.Type);
            Assert.Equal(WindowsUpdateOptions.Schedule, os.UpdateMethod);
            Assert.Equal(new Version(10, 0, 17763, 5830), os.WuaVersion);

            var hardware = saved.WindowsHardwareInfoData;
            // The BIOS summary reads as vendor, version and release date, and a disk with no
            // manufacturer gives an empty string.
            Assert.Equal("16384 MB", hardware.SystemMemory);
            Assert.Equal("Dell Inc. 2.17.1, 01/12/2023", hardware.Bios);
            var disk = hardware.PhysicalDisks.Single();
            Assert.Equal("465.8 GB", disk.Capacity);
            Assert.Equal(string.Empty, disk.ManufacturerName);

            var address = saved.NetworkInterfacesInfoData.Single().IpAddresses.Single();
            Assert.Equal("10.20.30.40", address.IpAddress);
            // The saved address is expected static, so IsDynamic follows the stored prefix origin.
            Assert.False(address.IsDynamic);

            Assert.Equal("Igor Pavlov", saved.WindowsInstalledSoftwareInfoData.Single().Publisher);

            var missing = saved.WindowsMissingUpdatesInfoData.Single();
            Assert.Equal(UpdateStatus.Missing, missing.UpdateStatus);
            // Article IDs are read as plain strings.
            Assert.Equal(new[] { "5066586" }, missing.WindowsUpdateInfo.Articles);

            var ports = saved.PortsInfoData.Single();
            Assert.Equal("0.0.0.0", ports.IpAddress);
            // Ports come grouped under one address, in file order, and are compared by number and
            // protocol.
            Assert.Equal(new[] { new LimitedPortInfo(135, TransportProtocol.TCP), new LimitedPortInfo(123, TransportProtocol.UDP) }, ports.PortsBound);
        }

        [Fact]
        public void WrittenCollectionReadsBackToTheSameDocument()
        {
            // The first write normalises the hand-written file; comparing the second and third
            // generations checks that write and read are stable, not that the file is reproduced
            // byte for byte.
            var written = JsonConvert.SerializeObject(JsonConvert.DeserializeObject<WindowsReaDataCollector>(SavedJson));

            var rewritten = JsonConvert.SerializeObject(JsonConvert.DeserializeObject<WindowsReaDataCollector>(written));

            Assert.Equal(written, rewritten);
        }

        [Fact]
        public void OldFlatPortsAreReadAsOneEntryForAllAddresses()
        {
            var old = JObject.Parse(SavedJson);
            // Replaces the grouped ports with a flat list of port objects; protocol 0 is read as
            // TCP.
            old["PortsInfoData"] = JArray.Parse("[{ \"Number\": 445, \"TransportProtocol\": 0 }]");

            // With this converter all the flat ports land in one entry whose address is all.
            var saved = JsonConvert.DeserializeObject<WindowsReaDataCollector>(old.ToString(), new PortsObsoleteFormatConverter());

            var ports = saved.PortsInfoData.Single();
            Assert.Equal("all", ports.IpAddress);
            Assert.Equal(new LimitedPortInfo(445, TransportProtocol.TCP), ports.PortsBound.Single());
        }
    }
}
