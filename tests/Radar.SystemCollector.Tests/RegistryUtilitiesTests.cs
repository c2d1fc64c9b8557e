/*
 * Checks how the registry helpers treat typed, missing and absent values, using HKLM data written
 * through the shared registry base.
 */
using Radar.SystemCollector.Entities.Windows;
using Radar.SystemCollector.Utilities.RegistryEntry.Implementation;
using Xunit;

namespace Radar.SystemCollector.Tests
{
    [Collection(RegistryCollection.Name)]
    public class RegistryUtilitiesTests : RegistryTestBase
    {
        private const string Policy = @"SOFTWARE\Policies\Microsoft\Windows\WindowsUpdate\AU";

        [Fact]
        public void ReadsIntegersOnlyFromNumbers()
        {
            SetValues(Policy, ("AUOptions", 3), ("NoAutoUpdate", "off"));

            // A DWORD reads as its number; a string value in the same key gives null.
            Assert.Equal(3, RegistryUtilities.GetIntegerValueFromRegistry(Policy, "AUOptions"));
            Assert.Null(RegistryUtilities.GetIntegerValueFromRegistry(Policy, "NoAutoUpdate"));
        }

        [Fact]
        public void ReportsMissingValuesAndKeys()
        {
            SetValues(Policy, ("AUOptions", 3));

            // A missing value returns false with an empty string, not null; a missing key opens as
            // null.
            Assert.False(RegistryUtilities.TryGetValueFromRegistry(Policy, "UseWUServer", out var value));
            Assert.Equal(string.Empty, value);
            Assert.Null(RegistryUtilities.OpenSubKeyForReading(RegistryRoot.HKLM, @"SOFTWARE\Missing"));
        }
    }
}
