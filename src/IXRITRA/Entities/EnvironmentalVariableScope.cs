/*
 * Names two variable scopes, system-wide and per-user, each with a readable Description label.
 */
using System.ComponentModel;

namespace Radar.SystemCollector.IXRITRA.Entities
{
    public enum EnvironmentalVariableScope
    {
        [Description("System-wide")]
        SystemWide,

        [Description("User-specific")]
        UserSpecific
    }
}
