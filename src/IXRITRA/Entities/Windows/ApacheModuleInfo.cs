using System.Diagnostics.CodeAnalysis;
using Newtonsoft.Json;

namespace Radar.SystemCollector.IXRITRA.Entities.Windows
{
    /// <summary>
    /// Information about Apache HTTP server module installed.
    /// </summary>
    public sealed class ApacheModuleInfo
    {
        /// <summary>
        /// Constructor
        /// </summary>
        [JsonConstructor]
        [SuppressMessage("ReSharper", "UnusedMember.Local")]
        public ApacheModuleInfo()
        {
        }

        /// <summary>
        /// Name of Apache HTTP server module
        /// </summary>
        [SuppressMessage("ReSharper", "AutoPropertyCanBeMadeGetOnly.Global")]
        public string Name { get; set; }

        /// <summary>
        /// Type of module that Apache HTTP server uses at runtime
        /// </summary>
        [SuppressMessage("ReSharper", "AutoPropertyCanBeMadeGetOnly.Global")]
        public string Type { get; set; }
    }
}
