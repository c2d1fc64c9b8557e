using System.Linq;
using System.Runtime.InteropServices;
using Newtonsoft.Json;

namespace Radar.SystemCollector.IXRITRA.Entities.Windows
{
    /// <summary>
    /// It is used for OS type, such as OS version.
    /// </summary>
    public sealed class WindowsFileVersionInfo
    {
        /// <summary>
        /// Default Windows path separator.
        /// </summary>
        private const char DefaultWindowsPathSeparator = '\\';

        /// <summary>
        /// Default constructor.
        /// </summary>
        public WindowsFileVersionInfo() { }

        /// <summary>
        /// Absolute file path
        /// </summary>
        [JsonProperty(PropertyName = "FileName")]
        public string AbsolutePath { get; set; }

        /// <summary>
        /// File version string
        /// </summary>
        public string FileVersion { get; set; }

        /// <summary>
        /// Product version string
        /// </summary>
        public string ProductVersion { get; set; }

        /// <summary>
        /// File name
        /// </summary>
        [JsonIgnore]
        public string Name => !string.IsNullOrEmpty(AbsolutePath) ?
            (RuntimeInformation.IsOSPlatform(OSPlatform.Windows) ? System.IO.Path.GetFileName(AbsolutePath) : AbsolutePath.Split(DefaultWindowsPathSeparator).Last()) :
            string.Empty;
    }
}
