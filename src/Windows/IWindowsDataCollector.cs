/*
 * Windows collector contract that adds operating system, hardware and installed software data to
 * the network interface data every collector exposes.
 */
using System.Collections.Generic;
using Radar.SystemCollector.Common;
using Radar.SystemCollector.IXRITRA.Entities.Windows;

namespace Radar.SystemCollector.Windows
{
    public interface IWindowsDataCollector : IDataCollector
    {
        WindowsOsInfo WindowsOsInfoData { get; }

        WindowsHardwareInfo WindowsHardwareInfoData { get; }

        IEnumerable<InstalledSoftwareInfo> WindowsInstalledSoftwareInfoData { get; }
    }
}
