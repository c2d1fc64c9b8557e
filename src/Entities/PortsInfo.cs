/*
 * Groups the ports bound on one IP address; PortsObsoleteFormatConverter uses the label "all" as
 * the address for older data.
 */
using System.Collections.Generic;

namespace Radar.SystemCollector.Entities
{
    public class PortsInfo
    {
        public PortsInfo(string ipAddress, IEnumerable<LimitedPortInfo> portsBound)
        {
            IpAddress = ipAddress;
            PortsBound = portsBound;
        }

        public string IpAddress { get; }

        public IEnumerable<LimitedPortInfo> PortsBound { get; }
    }
}
