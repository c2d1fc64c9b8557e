/*
 * Reads every service registered under the HKLM Services key and records its registry settings
 * together with its state as reported by sc.exe. Each raw registry string passes through
 * ServicesValuesConverter before it is stored. A service whose status query fails is marked
 * UNKNOWN instead of stopping the run. The constructor throws if the Services key cannot be opened
 * or no service is read, and it checks for cancellation before each service. The private JSON
 * constructor restores a stored collection without touching the registry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Newtonsoft.Json;
using NLog;
using Radar.SystemCollector.Converters;
using Radar.SystemCollector.Entities.Windows;
using Radar.SystemCollector.IXRITRA.Entities.Windows;
using Radar.SystemCollector.Utilities.Diagnostics.Implementation;
using Radar.SystemCollector.Utilities.RegistryEntry.Implementation;

namespace Radar.SystemCollector.Windows.Rea.Implementation
{
    public sealed class WindowsServicesInfoCollector
    {
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// The path is relative to HKLM, and it is also the prefix of each per-value path passed to
        /// GetValueFromRegistry.
        /// </summary>
        private static readonly string RegistryPath = "SYSTEM\\CurrentControlSet\\Services";

        public WindowsServicesInfoCollector(CancellationToken token)
        {
            Log.Info("Windows services collection started...");

            List<WindowsServiceInfo> services = new List<WindowsServiceInfo>();
            using (var servicesKey = RegistryUtilities.OpenSubKeyForReading(RegistryRoot.HKLM, RegistryPath))
            {
                if (servicesKey is null)
                {
                    Log.Warn("No Windows services information has been found - gathering has failed. See previous logs for details");
                    throw new Exception("Windows services information gathering has failed.");
                }

                string[] servicesSubKeyNames = servicesKey.GetSubKeyNames();
                foreach (var serviceName in servicesSubKeyNames)
                {
                    // The token is checked once per service, so cancellation throws
                    // OperationCanceledException and discards the services gathered so far.
                    token.ThrowIfCancellationRequested();
                    // The opened subkey only serves as an existence check; every value below is
                    // read again by path through GetValueFromRegistry.
                    using (var service = servicesKey.OpenSubKey(serviceName))
                    {
                        if (service is null) continue;

                        var serviceInfo = new WindowsServiceInfo
                        {
                            Name = serviceName,
                            DisplayName = RegistryUtilities.GetValueFromRegistry($"{RegistryPath}\\{serviceName}", "DisplayName"),
                            Description = RegistryUtilities.GetValueFromRegistry($"{RegistryPath}\\{serviceName}", "Description"),
                            ImagePath = RegistryUtilities.GetValueFromRegistry($"{RegistryPath}\\{serviceName}", "ImagePath"),
                            StartType = ServicesValuesConverter.ConvertStartType(RegistryUtilities.GetValueFromRegistry($"{RegistryPath}\\{serviceName}", "Start")),
                            Type = ServicesValuesConverter.ConvertServiceType(RegistryUtilities.GetValueFromRegistry($"{RegistryPath}\\{serviceName}", "Type")),
                            ErrorControl = ServicesValuesConverter.ConvertErrorControl(RegistryUtilities.GetValueFromRegistry($"{RegistryPath}\\{serviceName}", "ErrorControl"))
                        };

                        // A separate sc.exe process is started for each service, and its whole
                        // query output goes to ConvertStatus.
                        serviceInfo.Status = ProcessUtilities.TryGetInvokedProcessOutput("sc.exe", $"query {serviceName}", out string status)
                            ? ServicesValuesConverter.ConvertStatus(status)
                            : "UNKNOWN";
                        
                        services.Add(serviceInfo);
                    }
                }
            }
            
            // This is reached with an empty list when the key has no subkeys or when no subkey
            // could be opened.
            if (!services.Any())
            {
                Log.Warn("No Windows services information has been found - gathering has failed. See previous logs for details");
                throw new Exception("Windows services information gathering has failed.");
            }

            Log.Info("Windows services collection ended.");
            // AsEnumerable returns the same list typed as IEnumerable, so the property exposes the
            // already built list and not a new query.
            ServicesCollection = services.AsEnumerable();
        }

        [JsonConstructor]
        private WindowsServicesInfoCollector(IEnumerable<WindowsServiceInfo> servicesCollection)
        {
            ServicesCollection = servicesCollection;
        }

        public IEnumerable<WindowsServiceInfo> ServicesCollection { get; }
    }
}
