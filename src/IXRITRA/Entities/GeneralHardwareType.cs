/*
 * Hardware categories whose numbers match the product type values that WindowsOsInfo.Type parses;
 * the Description attributes hold readable labels.
 */
using System.ComponentModel;

namespace Radar.SystemCollector.IXRITRA.Entities
{
    public enum GeneralHardwareType
    {
        [Description("Workstation")]
        Workstation = 1,
        [Description("Domain Controller")]
        DomainController = 2,
        [Description("Server")]
        Server = 3,
        [Description("Virtual Machine")]
        VirtualMachine = 4,
        [Description("Network Device")]
        NetworkDevice = 5
    }
}
