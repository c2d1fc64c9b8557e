namespace Radar.SystemCollector.Windows.Rea.Implementation
{
    using System;
    using System.Globalization;
    using System.Threading;
    using Newtonsoft.Json;
    using NLog;
    using Radar.SystemCollector.IXRITRA.Entities.Windows;
    using Radar.SystemCollector.Utilities.ManagementObject.Implementation;
    using Radar.SystemCollector.Utilities.RegistryEntry.Implementation;
    using Radar.SystemCollector.Utilities.WuaLib.Implementation;

    /// <summary>
    /// Gathers information about the Windows operating system from the registry, WMI and the Windows Update agent.
    /// </summary>
    public sealed class WindowsOsInfoCollector : WindowsOsInfo
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WindowsOsInfoCollector"/> class.
        /// </summary>
        /// <param name="token">
        /// The token for cooperative cancellation.
        /// </param>
        /// <exception cref="OperationCanceledException">
        /// Thrown when the operation was cancelled.
        /// </exception>
        /// <exception cref="ObjectDisposedException">
        /// Thrown when the <paramref name="token"/> object has already been disposed.
        /// </exception>
        public WindowsOsInfoCollector(CancellationToken token)
        {
            // Reads run in a fixed order with no cancellation check until the update agent is
            // reached; every registry value missing or unreadable becomes an empty string instead
            // of an exception.
            Log.Info("Windows OS data collection started...");

            Name = RegistryUtilities.GetValueFromRegistry(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion", "ProductName");
            CurrentVersion = RegistryUtilities.GetValueFromRegistry(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion", "CurrentVersion");
            CurrentBuild = RegistryUtilities.GetValueFromRegistry(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion", "CurrentBuildNumber");
            SystemRoot = RegistryUtilities.GetValueFromRegistry(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion", "SystemRoot");
            ServicePack = RegistryUtilities.GetValueFromRegistry(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion", "CSDVersion");
            Architecture = RegistryUtilities.GetValueFromRegistry(@"SYSTEM\CurrentControlSet\Control\Session Manager\Environment", "PROCESSOR_ARCHITECTURE");
            WinsName = RegistryUtilities.GetValueFromRegistry(@"SYSTEM\CurrentControlSet\Control\ComputerName\ActiveComputerName", "ComputerName");
            DomainName = RegistryUtilities.GetValueFromRegistry(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Group Policy\History", "MachineDomain");
            // Null when the policy value is absent or not an integer, so a missing policy can be
            // told apart from an explicit zero.
            AutoUpdate = RegistryUtilities.GetIntegerValueFromRegistry(@"SOFTWARE\Policies\Microsoft\Windows\WindowsUpdate\AU", "NoAutoUpdate");
            AutoUpdateOptions = RegistryUtilities.GetIntegerValueFromRegistry(@"SOFTWARE\Policies\Microsoft\Windows\WindowsUpdate\AU", "AUOptions");

            // Cancellation is checked only before each update agent call, because those are the
            // slow COM steps.
            token.ThrowIfCancellationRequested();
            // If the searcher cannot be created, its constructor throws
            // MissingUpdatesInfoCollectorException, and that exception leaves this constructor
            // too.
            using (var searcher = new UpdateSearcherWrapper())
            {
                // Invariant culture with a 24-hour pattern keeps the text the same on every
                // machine locale. An empty history or a failed query gives an empty string.
                LastUpdatesDate = searcher.GetLatestEntryFromHistory()?.Date.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) ?? string.Empty;
            }

            ProductType = ManagementObjectUtilities.GetClassSingleValue("Win32_OperatingSystem", "ProductType");

            token.ThrowIfCancellationRequested();
            // Unlike the searcher, this wrapper swallows creation errors, so a missing agent only
            // makes WuaVersion null.
            using (var wuaInfo = new UpdateAgentInfoWrapper())
            {
                WuaVersion = wuaInfo.GetAndCheckWuaVersion();
            }

            Log.Info("Windows OS data collection ended.");
        }

        /// <summary>
        /// Used only for deserialization.
        /// </summary>
        // ReSharper disable once UnusedParameter.Local
        [JsonConstructor]
        private WindowsOsInfoCollector(bool isBeingDeserialized)
        {
        }

        private static readonly Logger Log = LogManager.GetCurrentClassLogger();
    }
}
