namespace Radar.SystemCollector.Windows.Rea.Implementation
{
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using Newtonsoft.Json;
    using Radar.SystemCollector.Common;
    using Radar.SystemCollector.Entities;
    using Radar.SystemCollector.IXRITRA.Entities;
    using Radar.SystemCollector.IXRITRA.Entities.Windows;

    /// <summary>
    /// Gathers data from Windows OS using another collectors.
    /// </summary>
    /// <seealso cref="Radar.SystemCollector.Common.IDataCollector" />
    public class WindowsReaDataCollector : IWindowsReaDataCollector
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WindowsReaDataCollector"/> class.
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
        public WindowsReaDataCollector(CancellationToken token)
        {
            // Cancellation is checked between every step, so a cancelled run throws
            // OperationCanceledException and never returns a half-filled collector.
            token.ThrowIfCancellationRequested();
            // Created first because later steps read its IsRunWithElevatedPrivileges, and its
            // EndDateTime is stamped only after the last step.
            CollectionInfoData = new CollectionInfo();

            token.ThrowIfCancellationRequested();
            WindowsInstalledSoftwareInfoData = new InstalledSoftwareInfoCollector(token).SoftwareCollection;

            token.ThrowIfCancellationRequested();
            NetworkInterfacesInfoData = new NetworkInterfacesInfoCollector().NetworkInterfacesCollection;

            token.ThrowIfCancellationRequested();
            PortsInfoData = new PortsInfoCollector().PortsCollection;

            token.ThrowIfCancellationRequested();
            WindowsHardwareInfoData = new WindowsHardwareInfoCollector();

            token.ThrowIfCancellationRequested();
            // Passes the token on, so cancellation can also stop the collection between its own
            // update agent calls.
            WindowsOsInfoData = new WindowsOsInfoCollector(token);

            token.ThrowIfCancellationRequested();
            // The collector is disposed as soon as its collection has been taken, so its COM
            // objects are released before the constructor returns.
            using (var windowsMissingUpdates = new WindowsMissingUpdatesInfoCollector(token, CollectionInfoData.IsRunWithElevatedPrivileges))
            {
                WindowsMissingUpdatesInfoData = windowsMissingUpdates.WindowsMissingUpdatesCollection;
            }

            token.ThrowIfCancellationRequested();
            // Uses UTC, so the end time can be compared with other timestamps without knowing the
            // host time zone.
            CollectionInfoData.EndDateTime = DateTime.UtcNow;

            token.ThrowIfCancellationRequested();
        }

        /// <summary>
        /// Used only for deserialization.
        /// </summary>
        [JsonConstructor]
        private WindowsReaDataCollector(
            CollectionInfo collectionInfoData,
            WindowsOsInfo windowsOsInfoData,
            WindowsHardwareInfo windowsHardwareInfoData,
            IEnumerable<NetworkInterfaceInfo> networkInterfacesInfoData,
            IEnumerable<InstalledSoftwareInfo> windowsInstalledSoftwareInfoData,
            IEnumerable<Entities.Windows.MissingUpdatesInfo> windowsMissingUpdatesInfoData,
            IEnumerable<PortsInfo> portsInfoData)
        {
            // Only assigns the values; no collection runs when Json.NET rebuilds an instance from
            // serialized data.
            CollectionInfoData = collectionInfoData;
            WindowsOsInfoData = windowsOsInfoData;
            WindowsHardwareInfoData = windowsHardwareInfoData;
            NetworkInterfacesInfoData = networkInterfacesInfoData;
            WindowsInstalledSoftwareInfoData = windowsInstalledSoftwareInfoData;
            WindowsMissingUpdatesInfoData = windowsMissingUpdatesInfoData;
            PortsInfoData = portsInfoData;
        }

        /// <summary>
        /// The collected data represented as <see cref="CollectionInfo"/>.
        /// </summary>
        public CollectionInfo CollectionInfoData { get; }

        /// <summary>
        /// The collected data represented as <see cref="WindowsOsInfo"/>.
        /// </summary>
        public WindowsOsInfo WindowsOsInfoData { get; }

        /// <summary>
        /// The collected data represented as <see cref="WindowsHardwareInfo"/>.
        /// </summary>
        public WindowsHardwareInfo WindowsHardwareInfoData { get; }

        /// <summary>
        /// The collected data represented as the <see cref="NetworkInterfaceInfo"/> list.
        /// </summary>
        public IEnumerable<NetworkInterfaceInfo> NetworkInterfacesInfoData { get; }

        /// <summary>
        /// The collected data represented as the <see cref="InstalledSoftwareInfo"/> list.
        /// </summary>
        public IEnumerable<InstalledSoftwareInfo> WindowsInstalledSoftwareInfoData { get; }

        /// <summary>
        /// The collected data represented as the <see cref="Entities.Windows.MissingUpdatesInfo"/> list.
        /// </summary>
        public IEnumerable<Entities.Windows.MissingUpdatesInfo> WindowsMissingUpdatesInfoData { get; }

        /// <summary>
        /// The collected data represented as the <see cref="PortsInfo"/> list.
        /// </summary>
        public IEnumerable<PortsInfo> PortsInfoData { get; }
    }
}
