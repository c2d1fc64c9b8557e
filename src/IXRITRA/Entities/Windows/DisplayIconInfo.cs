using Newtonsoft.Json;

namespace Radar.SystemCollector.IXRITRA.Entities.Windows
{
    /// <summary>
    /// It holds information about contained icon display file.
    /// </summary>
    public sealed class DisplayIconInfo
    {
        /// <summary>
        /// It holds the value of raw icon file path if it exists on a system. Default it is emptry string.
        /// </summary>
        [JsonProperty("Value")]
        public string RawValue { get; set; } = string.Empty;

        /// <summary>
        /// It holds the value of icon executable file path extracted from <see cref="RawValue" /> property.
        /// It is important to note, that if there are more than one paths, only the first recognized path will be stored.
        /// </summary>
        [JsonProperty("ExecutablePath")]
        public string ExecutablePath { get; set; } = string.Empty;

        /// <summary>
        /// It holds the value of icon executable file version extracted from <see cref="ExecutablePath" /> property.
        /// It is important to note, that if there are more than one paths, only the first recognized path will be stored.
        /// </summary>
        [JsonProperty("ExecutableVersion")]
        public string ExecutableVersion { get; set; } = string.Empty;

        /// <summary>
        /// Default constructor.
        /// </summary>
        public DisplayIconInfo()
        {
        }

        /// <summary>
        /// Constructor with the raw icon file value.
        /// </summary>
        /// <param name="rawValue">Raw icon file value</param>
        internal DisplayIconInfo(string rawValue)
        {
            // Executable path, version and existence stay at their defaults until they are filled
            // in separately.
            RawValue = rawValue;
        }

        /// <summary>
        /// It holds true if there exists the executable from which <see cref="ExecutableVersion" /> is read. Otherwise, it is false.
        /// </summary>
        [JsonProperty("ExecutableExists")]
        public bool ExecutableExists { get; set; }
    }
}
