using System.Diagnostics.CodeAnalysis;
using Newtonsoft.Json;

namespace Radar.SystemCollector.IXRITRA.Entities.Windows
{
    /// <summary>
    /// It is used for holding running process data.
    /// </summary>
    public sealed class ProcessInfo
    {
        /// <summary>
        /// Constructor
        /// </summary>
        [JsonConstructor]
        [SuppressMessage("ReSharper", "UnusedMember.Local")]
        public ProcessInfo()
        {
        }

        /// <summary>
        /// Name of the process
        /// </summary>
        [SuppressMessage("ReSharper", "AutoPropertyCanBeMadeGetOnly.Global")]
        public string ProcessName { get; set; }

        /// <summary>
        /// Name of the process module
        /// </summary>
        [SuppressMessage("ReSharper", "AutoPropertyCanBeMadeGetOnly.Global")]
        public string ProcessModuleName { get; set; }

        /// <summary>
        /// Module path of the process module
        /// </summary>
        [SuppressMessage("ReSharper", "AutoPropertyCanBeMadeGetOnly.Global")]
        public string ProcessModulePath { get; set; }

        /// <summary>
        /// Process Id of the process
        /// </summary>
        [SuppressMessage("ReSharper", "AutoPropertyCanBeMadeGetOnly.Global")]
        public int ProcessId { get; set; }
    }
}
