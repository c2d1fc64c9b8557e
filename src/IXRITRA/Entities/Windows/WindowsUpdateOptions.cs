/*
 * Update methods reported by WindowsOsInfo.UpdateMethod. Values 2 to 4 equal the raw option
 * numbers it matches, while Manual, Auto and Unknown come from the other setting; the descriptions
 * give display text.
 */
using System.ComponentModel;

namespace Radar.SystemCollector.IXRITRA.Entities.Windows
{
    public enum WindowsUpdateOptions
    {
        [Description("Windows will never check for, download or install udpates")]
        Manual = 0x1,
        [Description("Notify before download updates")]
        NotifyDownload = 0x2,
        [Description("Automatically download and notify of updates installation")]
        NotifyInstall = 0x3,
        [Description("Automatically download and schedule installation of updates")]
        Schedule = 0x4,
        [Description("Install updates automatically (recommended)")]
        Auto = 0x5,
        [Description("Unknown")]
        Unknown = 0x6
    }
}
