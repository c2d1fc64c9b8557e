using System.Diagnostics.CodeAnalysis;
using Newtonsoft.Json;

namespace Radar.SystemCollector.IXRITRA.Entities.Windows
{
    /// <summary>
    /// Information about IP addresses that system is using, ports that are open related with them and possible processes that are using them.
    /// </summary>
    public sealed class NetstatInfo
    {
        /// <summary>
        /// Constructor
        /// </summary>
        [JsonConstructor]
        [SuppressMessage("ReSharper", "UnusedMember.Local")]
        public NetstatInfo()
        {
        }

        /// <summary>
        /// Protocol that is used in listed connection
        /// </summary>
        [SuppressMessage("ReSharper", "AutoPropertyCanBeMadeGetOnly.Global")]
        public string Protocol { get; set; }

        /// <summary>
        /// Local IP and port that Listens
        /// </summary>
        [SuppressMessage("ReSharper", "AutoPropertyCanBeMadeGetOnly.Global")]
        public string LocalAddress { get; set; }

        /// <summary>
        /// IP and port for state of the communication
        /// </summary>
        [SuppressMessage("ReSharper", "AutoPropertyCanBeMadeGetOnly.Global")]
        public string ForeignAddress { get; set; }
        
        /// <summary>
        /// State of it's current communication
        /// </summary>
        [SuppressMessage("ReSharper", "AutoPropertyCanBeMadeGetOnly.Global")]
        public string State { get; set; }
        
        /// <summary>
        /// Process ID that is in use
        /// </summary>
        [SuppressMessage("ReSharper", "AutoPropertyCanBeMadeGetOnly.Global")]
        public string Pid { get; set; }

        /// <summary>
        /// Process Name
        /// </summary>
        [SuppressMessage("ReSharper", "AutoPropertyCanBeMadeGetOnly.Global")]
        public string ProcessName { get; set; }
        
        /// <summary>
        /// Process Path
        /// </summary>
        [SuppressMessage("ReSharper", "AutoPropertyCanBeMadeGetOnly.Global")]
        public string ProcessPath { get; set; }
    }
}
