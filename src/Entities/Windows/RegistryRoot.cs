/*
 * Lists four registry root hives by short name, each carrying its full hive name in a Description
 * attribute.
 */
using System.ComponentModel;

namespace Radar.SystemCollector.Entities.Windows
{
    public enum RegistryRoot
    {
        [Description("HKEY_LOCAL_MACHINE")]
        HKLM,
        [Description("HKEY_USERS")]
        HKU,
        [Description("HKEY_CLASSES_ROOT")]
        HKCR,
        [Description("HKEY_CURRENT_USER")]
        HKCU
    }
}
