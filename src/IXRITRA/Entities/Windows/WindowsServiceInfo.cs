using System.Diagnostics.CodeAnalysis;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Radar.SystemCollector.IXRITRA.Entities.Windows
{
    /// <summary>
    /// It is used for holding information about Windows service.
    /// </summary>
    public sealed class WindowsServiceInfo
    {
        /// <summary>
        /// Constructor
        /// </summary>
        [JsonConstructor]
        [SuppressMessage("ReSharper", "UnusedMember.Local")]
        public WindowsServiceInfo()
        {
        }

        /// <summary>
        /// Name of Windows Service
        /// </summary>
        [SuppressMessage("ReSharper", "AutoPropertyCanBeMadeGetOnly.Global")]
        public string Name { get; set; }

        /// <summary>
        /// DisplayName of Windows Service
        /// </summary>
        [SuppressMessage("ReSharper", "AutoPropertyCanBeMadeGetOnly.Global")]
        public string DisplayName { get; set; }

        /// <summary>
        /// Description of Windows Service
        /// </summary>
        [SuppressMessage("ReSharper", "AutoPropertyCanBeMadeGetOnly.Global")]
        public string Description { get; set; }

        /// <summary>
        /// Status of Windows Service
        /// </summary>
        [SuppressMessage("ReSharper", "AutoPropertyCanBeMadeGetOnly.Global")]
        public string Status { get; set; }

        /// <summary>
        /// Real path of executable of Windows Service
        /// </summary>
        [SuppressMessage("ReSharper", "AutoPropertyCanBeMadeGetOnly.Global")]
        public string ImagePath { get; set; }

        /// <summary>
        /// Way of starting Windows Service, Automatically, Manually....
        /// </summary>
        [SuppressMessage("ReSharper", "AutoPropertyCanBeMadeGetOnly.Global")]
        public string StartType { get; set; }
        
        /// <summary>
        /// Type of Windows Service
        /// </summary>
        [SuppressMessage("ReSharper", "AutoPropertyCanBeMadeGetOnly.Global")]
        public List<string> Type { get; set; }

        /// <summary>
        /// Error control of Windows Service
        /// </summary>
        [SuppressMessage("ReSharper", "AutoPropertyCanBeMadeGetOnly.Global")]
        public string ErrorControl { get; set; }
    }
}
