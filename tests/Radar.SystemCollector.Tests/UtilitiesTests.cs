/*
 * Checks small helpers and derived properties: MAC formatting, static versus dynamic addresses,
 * the child-process timeout, string trimming, enum display text, path rebasing, file names and
 * search-pattern extensions.
 */
using System.Linq;
using System.Net.NetworkInformation;
using Radar.SystemCollector.IXRITRA.Entities;
using Radar.SystemCollector.IXRITRA.Entities.Windows;
using Radar.SystemCollector.Utilities.Diagnostics.Implementation;
using Radar.SystemCollector.Utilities.FileManager.Implementation;
using Radar.SystemCollector.Utilities.IXRITRA;
using Radar.SystemCollector.Utilities.Sanitization.Implementation;
using Xunit;

namespace Radar.SystemCollector.Tests
{
    public class UtilitiesTests
    {
        [Fact]
        public void MacAddressIsFormattedOnlyFromSixBytes()
        {
            // Six bytes give colon-separated upper-case pairs; four bytes give an empty string, or
            // six zero pairs joined by the given separator when the first argument is true.
            Assert.Equal("00:50:56:9A:1B:2C", PhysicalAddress.Parse("0050569A1B2C").GetHexMacAddress());
            Assert.Equal(string.Empty, PhysicalAddress.Parse("0050569A").GetHexMacAddress());
            Assert.Equal("00-00-00-00-00-00", PhysicalAddress.Parse("0050569A").GetHexMacAddress(true, "-"));
        }

        [Fact]
        public void OnlyAManualPrefixOriginMakesAnAddressStatic()
        {
            // In the standard PrefixOrigin numbering 3 is Dhcp and 1 is Manual, the only value
            // expected to make an address static.
            var address = new IpAddressInfo("10.20.30.40", false) { PrefixOrigin = 3 };
            Assert.True(address.IsDynamic);

            address.PrefixOrigin = 1;
            Assert.False(address.IsDynamic);
        }

        [Fact]
        public void AChildThatOutlivesTheTimeoutFails()
        {
            // A 20-second sleep is expected to outlast the helper's wait, so it reports failure.
            Assert.False(ProcessUtilities.TryGetInvokedProcessOutput("sleep", "20", out _));
        }

        [Fact]
        public void TrimExtendedDropsEverythingFromTheFirstTerminator()
        {
            // Everything from the first null character on is dropped, then surrounding spaces are
            // trimmed.
            Assert.Equal("Dell Inc.", " Dell Inc. \0garbage\0".TrimExtended());
            Assert.Equal("Dell Inc.", " Dell Inc. ".TrimExtended());
        }

        [Fact]
        public void TextIsTheDescriptionElseTheName()
        {
            // An enum value with a description shows it; one without shows its name.
            Assert.Equal("Domain Controller", GeneralHardwareType.DomainController.Text());
            Assert.Equal("Rea", AuthModeType.Rea.Text());
        }

        [Fact]
        public void PathsMoveToAnotherVolumeOrSystemRoot()
        {
            var apache = ApachePathsForInfoGathering.GetPaths().ToList();
            // The first three characters, the drive root, are swapped for the given root, and c:\
            // in lower case leaves the list unchanged; for the version paths the first ten
            // characters are replaced by the given system root.
            Assert.Equal(apache.Select(p => @"E:\" + p.Substring(3)), ApachePathsForInfoGathering.GetPaths(@"E:\"));
            Assert.Equal(apache, ApachePathsForInfoGathering.GetPaths(@"c:\"));

            var system = FilePathsForVersionGathering.GetPaths().Single();
            Assert.Equal(@"D:\WinNT" + system.Substring(10), FilePathsForVersionGathering.GetPaths(@"D:\WinNT").Single());
        }

        [Fact]
        public void FileNameIsTheLastPartOfAWindowsPath()
        {
            // The name is the part after the last backslash; no path gives an empty name.
            Assert.Equal("httpd.exe", new WindowsFileVersionInfo { AbsolutePath = @"C:\Apache24\bin\httpd.exe" }.Name);
            Assert.Equal(string.Empty, new WindowsFileVersionInfo().Name);
        }

        [Theory]
        [InlineData(@"log4j.*\.jar$", false, "jar")]
        [InlineData(@"web\.config$", false, "config")]
        [InlineData(@"app\.cs", false, "")]
        [InlineData(@"log4j.*\.jar$", true, "")]
        public void SearchPatternsExtractTheExtensionAfterTheEscapedDot(string pattern, bool skip, string expected)
        {
            // The extension is what follows an escaped dot up to the closing $; a pattern without
            // $, or one marked to skip, gives none.
            Assert.Equal(expected, new SearchPatterns(pattern, skip).FileExtension);
        }
    }
}
