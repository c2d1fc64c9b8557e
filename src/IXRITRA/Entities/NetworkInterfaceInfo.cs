namespace Radar.SystemCollector.IXRITRA.Entities
{
    using System.Collections.Generic;

    /// <summary>
    /// Defines network interface card mac address and ip address.
    /// </summary>
    public class NetworkInterfaceInfo
    {
        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the mac address.
        /// </summary>
        /// <value>
        /// The mac address.
        /// </value>
        public string MacAddress { get; set; }

        /// <summary>
        /// Gets or sets the ip addresses.
        /// </summary>
        /// <value>
        /// The ip addresses.
        /// </value>
        public List<IpAddressInfo> IpAddresses { get; set; }
    }
}
