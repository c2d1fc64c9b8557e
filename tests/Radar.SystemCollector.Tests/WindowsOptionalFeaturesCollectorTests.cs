/*
 * Gives the optional-features collector a temporary list file through WINDOWS_OPTIONAL_FEATURES
 * and checks that it returns the names trimmed, without blank lines and sorted, whether lines end
 * in CRLF or LF.
 */
using System;
using System.IO;
using System.Threading;
using Radar.SystemCollector.Windows.Rea.Implementation;
using Xunit;

namespace Radar.SystemCollector.Tests
{
    [Collection(RegistryCollection.Name)]
    public class WindowsOptionalFeaturesCollectorTests
    {
        [Fact]
        public void ListsTheEnabledFeaturesSortedAndTrimmed()
        {
            var featuresFile = Path.GetTempFileName();
            File.WriteAllText(featuresFile, "\r\n  TelnetClient  \r\n\r\nMicrosoft-Hyper-V\r\n\n NetFx3\n");
            Environment.SetEnvironmentVariable("WINDOWS_OPTIONAL_FEATURES", featuresFile);
            try
            {
                var features = new WindowsOptionalFeaturesCollector(CancellationToken.None).EnabledOptionalWindowsFeatures;

                Assert.Equal(new[] { "Microsoft-Hyper-V", "NetFx3", "TelnetClient" }, features);
            }
            finally
            {
                // Clearing the variable and deleting the file in finally keeps later tests from
                // reading this list.
                Environment.SetEnvironmentVariable("WINDOWS_OPTIONAL_FEATURES", null);
                File.Delete(featuresFile);
            }
        }
    }
}
