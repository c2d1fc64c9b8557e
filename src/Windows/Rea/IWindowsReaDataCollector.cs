/*
 * Combines the run metadata and port contract with the Windows data contract, and adds the list of
 * missing or reboot-pending updates.
 */
using System.Collections.Generic;
using Radar.SystemCollector.Common;
using Radar.SystemCollector.Entities.Windows;

namespace Radar.SystemCollector.Windows.Rea
{
    public interface IWindowsReaDataCollector : IReaDataCollector, IWindowsDataCollector
    {
        IEnumerable<MissingUpdatesInfo> WindowsMissingUpdatesInfoData { get; }
    }
}
