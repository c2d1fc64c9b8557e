/*
 * Writes two service keys under the services registry path and checks each service's values after
 * conversion, plus the failure when that path is absent.
 */
using System;
using System.Linq;
using System.Threading;
using Radar.SystemCollector.Windows.Rea.Implementation;
using Xunit;

namespace Radar.SystemCollector.Tests
{
    [Collection(RegistryCollection.Name)]
    public class WindowsServicesInfoCollectorTests : RegistryTestBase
    {
        private const string Services = @"SYSTEM\CurrentControlSet\Services\";

        [Fact]
        public void ListsEachServiceWithConvertedValuesAndItsStatus()
        {
            // Start 2, type 0x20 and error control 1 are expected as Automatic, Win32 Share
            // Process and Normal.
            SetValues(Services + "Audio",
                ("DisplayName", "Audio Service"), ("Description", "Plays sound"), ("ImagePath", @"C:\audio.exe"),
                ("Start", 2), ("Type", 0x20), ("ErrorControl", 1));
            // Type 0x3 is 1 + 2, so it splits into kernel and file-system driver flags; start 0 is
            // Boot and error control 3 is Critical.
            SetValues(Services + "Disk",
                ("DisplayName", "Disk Driver"), ("Description", "Reads disks"), ("ImagePath", @"C:\disk.sys"),
                ("Start", 0), ("Type", 0x3), ("ErrorControl", 3));

            // Sorted here by name so that the checks do not depend on the collector's order.
            var services = new WindowsServicesInfoCollector(CancellationToken.None).ServicesCollection
                .OrderBy(s => s.Name).ToList();

            // Names are the lowercased key names.
            Assert.Equal(new[] { "audio", "disk" }, services.Select(s => s.Name));
            Assert.Equal("Audio Service", services[0].DisplayName);
            Assert.Equal("Plays sound", services[0].Description);
            Assert.Equal(@"C:\audio.exe", services[0].ImagePath);
            Assert.Equal("Automatic", services[0].StartType);
            Assert.Equal(new[] { "Win32 Share Process" }, services[0].Type);
            Assert.Equal("Normal", services[0].ErrorControl);
            Assert.Equal("Boot", services[1].StartType);
            Assert.Equal(new[] { "Kernel Driver", "File System Driver" }, services[1].Type);
            Assert.Equal("Critical", services[1].ErrorControl);
            // Every service is expected to report STOPPED here.
            Assert.All(services, s => Assert.Equal("STOPPED", s.Status));
        }

        [Fact]
        public void ThrowsWithoutTheServicesKey()
        {
            // The base class clears HKLM after each test, so no services key exists; Assert.Throws
            // matches the exact type, so the collector must throw System.Exception itself, not a
            // subclass.
            Assert.Throws<Exception>(() => new WindowsServicesInfoCollector(CancellationToken.None));
        }
    }
}
