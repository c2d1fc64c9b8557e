using System.Diagnostics.CodeAnalysis;
using Newtonsoft.Json;

namespace Radar.SystemCollector.IXRITRA.Entities.Windows
{
    /// <summary>
    /// Information about Apache HTTP server version installed using its Windows installer.
    /// </summary>
    public sealed class ApacheVersionInfo
    {
        /// <summary>
        /// Constructor
        /// </summary>
        [JsonConstructor]
        [SuppressMessage("ReSharper", "UnusedMember.Local")]
        public ApacheVersionInfo()
        {
        }

        /// <summary>
        /// Version of Apache HTTP server
        /// </summary>
        [SuppressMessage("ReSharper", "AutoPropertyCanBeMadeGetOnly.Global")]
        public string Version { get; set; }

        /// <summary>
        /// Build date of Apache HTTP server
        /// </summary>
        [SuppressMessage("ReSharper", "AutoPropertyCanBeMadeGetOnly.Global")]
        public string BuildDate { get; set; }
    }
}
