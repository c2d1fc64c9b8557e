/*
 * Checks derived hardware text: memory and BIOS summaries are empty unless every input part is
 * present and usable, and disk capacity text is converted to a byte count.
 */
using System.Globalization;
using Newtonsoft.Json;
using Radar.SystemCollector.IXRITRA.Entities;
using Radar.SystemCollector.IXRITRA.Entities.Windows;
using Xunit;

namespace Radar.SystemCollector.Tests
{
    public class HardwareInfoTests
    {
        [Fact]
        public void SystemMemoryAndBiosNeedEveryPart()
        {
            // TotalPhysicalMemory is not a number and no BIOS version is given, so both summaries
            // are expected empty.
            var hardware = JsonConvert.DeserializeObject<WindowsHardwareInfo>(
                "{ 'TotalPhysicalMemory': 'unknown', 'BiosVendor': 'Dell Inc.', 'BiosReleaseDate': '01/12/2023' }");

            Assert.Equal(string.Empty, hardware.SystemMemory);
            Assert.Equal(string.Empty, hardware.Bios);
        }

        [Fact]
        public void CapacitySetterParsesSizeTextIntoBytes()
        {
            var disk = new PhysicalDisk { Capacity = "465.8 GB" };

            // 465.8 × 1024³ = 500148941619.2, written with no decimals as 500148941619; the
            // original text stays readable through Capacity, and unparseable text later leaves the
            // byte count empty.
            Assert.Equal((465.8 * 1024 * 1024 * 1024).ToString("0", CultureInfo.InvariantCulture), disk.CapacityInBytes);
            Assert.Equal("465.8 GB", disk.Capacity);

            disk.Capacity = "large";

            Assert.Equal(string.Empty, disk.CapacityInBytes);
        }
    }
}
