using System.Diagnostics.CodeAnalysis;
using Newtonsoft.Json;

namespace Radar.SystemCollector.IXRITRA.Entities.Windows
{
    /// <summary>
    /// It holds information about firewall rule.
    /// </summary>
    public sealed class FirewallRuleInfo
    {
        /// <summary>
        /// Constructor
        /// </summary>
        [JsonConstructor]
        [SuppressMessage("ReSharper", "UnusedMember.Local")]
        public FirewallRuleInfo()
        {
        }

        /// <summary>
        /// Name of firewall rule
        /// </summary>
        [SuppressMessage("ReSharper", "AutoPropertyCanBeMadeGetOnly.Global")]
        public string Name { get; set; }

        /// <summary>
        /// Rule Group of firewall rule
        /// </summary>
        [SuppressMessage("ReSharper", "AutoPropertyCanBeMadeGetOnly.Global")]
        public string Rule { get; set; }

        /// <summary>
        /// Description of firewall rule
        /// </summary>
        [SuppressMessage("ReSharper", "AutoPropertyCanBeMadeGetOnly.Global")]
        public string Description { get; set; }

        /// <summary>
        /// Enabled if firewall is enabled
        /// </summary>
        [SuppressMessage("ReSharper", "AutoPropertyCanBeMadeGetOnly.Global")]
        public bool Enabled { get; set; }
        
        /// <summary>
        /// Action of firewall rule
        /// </summary>
        [SuppressMessage("ReSharper", "AutoPropertyCanBeMadeGetOnly.Global")]
        public string Action { get; set; }

        /// <summary>
        /// Direction of firewall protocol
        /// </summary>
        [SuppressMessage("ReSharper", "AutoPropertyCanBeMadeGetOnly.Global")]
        public string Direction { get; set; }

        /// <summary>
        /// Applicable protocol
        /// </summary>
        [SuppressMessage("ReSharper", "AutoPropertyCanBeMadeGetOnly.Global")]
        public string Protocol { get; set; }

        /// <summary>
        /// Applicable local ports
        /// </summary>
        [SuppressMessage("ReSharper", "AutoPropertyCanBeMadeGetOnly.Global")]
        public string LocalPorts { get; set; }

        /// <summary>
        /// Applicable remote ports
        /// </summary>
        [SuppressMessage("ReSharper", "AutoPropertyCanBeMadeGetOnly.Global")]
        public string RemotePorts { get; set; }

        /// <summary>
        /// Applicable local IPv4 addresses
        /// </summary>
        [SuppressMessage("ReSharper", "AutoPropertyCanBeMadeGetOnly.Global")]
        public string LocalAddressesIPv4 { get; set; }

        /// <summary>
        /// Applicable local IPv6 addresses
        /// </summary>
        [SuppressMessage("ReSharper", "AutoPropertyCanBeMadeGetOnly.Global")]
        public string LocalAddressesIPv6 { get; set; }

        /// <summary>
        /// Applicable remote IPv4 addresses
        /// </summary>
        [SuppressMessage("ReSharper", "AutoPropertyCanBeMadeGetOnly.Global")]
        public string RemoteAddressesIPv4 { get; set; }

        /// <summary>
        /// Applicable remote IPv6 addresses
        /// </summary>
        [SuppressMessage("ReSharper", "AutoPropertyCanBeMadeGetOnly.Global")]
        public string RemoteAddressesIPv6 { get; set; }
        
        /// <summary>
        /// Profile in which rule is applied in case firewall rule is active
        /// </summary>
        [SuppressMessage("ReSharper", "AutoPropertyCanBeMadeGetOnly.Global")]
        public string Profile { get; set; }

        /// <summary>
        /// Absolute path to application bound to firewall rule
        /// </summary>
        [SuppressMessage("ReSharper", "AutoPropertyCanBeMadeGetOnly.Global")]
        public string Application { get; set; }

        /// <summary>
        /// Service name to which this firewall configuration is applicable
        /// </summary>
        [SuppressMessage("ReSharper", "AutoPropertyCanBeMadeGetOnly.Global")]
        public string Service { get; set; }

        /// <summary>
        /// EmbeddedContext to which this firewall configuration is applicable
        /// </summary>
        [SuppressMessage("ReSharper", "AutoPropertyCanBeMadeGetOnly.Global")]
        public string EmbeddedContext { get; set; }
    }
}
