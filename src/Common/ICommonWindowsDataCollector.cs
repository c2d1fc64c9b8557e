/*
 * Exposes collection metadata and Windows identity data as get-only properties for implementers to
 * supply.
 */
using Radar.SystemCollector.Entities;
using Radar.SystemCollector.Entities.Windows.Identity;

namespace Radar.SystemCollector.Common
{
    public interface ICommonWindowsDataCollector
    {
        CollectionInfo CollectionInfoData { get; }

        WindowsIdentityInfo WindowsIdentityInfoData { get; }
    }
}
