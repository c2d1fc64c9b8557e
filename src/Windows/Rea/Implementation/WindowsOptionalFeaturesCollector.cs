/*
 * Lists the enabled Windows optional features by running a PowerShell pipeline and turning its
 * text table into a sorted list of names. The public constructor runs the process at once and
 * throws if no output comes back. The private JSON constructor restores a stored list without
 * running anything. ParseOptionalWindowsFeaturesOutput is static, so it can be used on captured
 * output alone.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Newtonsoft.Json;
using NLog;
using Radar.SystemCollector.Utilities.Diagnostics.Implementation;

namespace Radar.SystemCollector.Windows.Rea.Implementation
{
    public class WindowsOptionalFeaturesCollector
    {
        /// <summary>
        /// Format-Table with hidden headers prints one padded feature name per line, which the
        /// parser splits and trims.
        /// </summary>
        private const string OptionalWindowsFeaturePSScript =
            "Get-WindowsOptionalFeature –Online | Where {$_.state -eq 'Enabled'} | Select-Object FeatureName | Format-Table -HideTableHeaders";

        private static readonly Logger Log = LogManager.GetCurrentClassLogger();

        public WindowsOptionalFeaturesCollector(CancellationToken token)
        {
            Log.Info("Optional Windows feature collection started...");

            if (!ProcessUtilities.TryGetInvokedProcessOutput("powershell", OptionalWindowsFeaturePSScript,
                    out string output))
            {
                Log.Warn("No optional Windows features information has been found - gathering has failed. See previous logs for details");
                // Throwing means no object is constructed, so this path never leaves an instance
                // whose feature list is unset.
                throw new Exception("Optional Windows features information gathering has failed.");
            }

            EnabledOptionalWindowsFeatures = ParseOptionalWindowsFeaturesOutput(output);

            Log.Info("Optional Windows feature collection ended.");
        }

        [JsonConstructor]
        private WindowsOptionalFeaturesCollector(IEnumerable<string> enabledOptionalWindowsFeatures)
        {
            EnabledOptionalWindowsFeatures = enabledOptionalWindowsFeatures;
        }

        public IEnumerable<string> EnabledOptionalWindowsFeatures { get; }

        /// <summary>
        /// For example, "\r\nTelnetClient  \r\n   \r\nIIS-WebServer\r\n" gives ["IIS-WebServer",
        /// "TelnetClient"]. OrderBy uses the default culture-aware string comparer, and ToArray
        /// fixes the result so later enumeration does not parse again. A null argument throws.
        /// </summary>
        public static IEnumerable<string> ParseOptionalWindowsFeaturesOutput(string optionalFeaturesOutput)
        {
            // Lines that are only whitespace survive RemoveEmptyEntries, so they are dropped
            // after Trim.
            return optionalFeaturesOutput.Split(new[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(line => line.Trim()).Where(l => l.Length > 0).OrderBy(l => l).ToArray();
        }
    }
}
