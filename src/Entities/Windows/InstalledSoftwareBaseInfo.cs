using Newtonsoft.Json;

namespace Radar.SystemCollector.Entities.Windows
{
    /// <summary>
    /// It is used for a basic software installation information.
    /// </summary>
    public class InstalledSoftwareBaseInfo
    {
        /// <summary>
        /// Default constructor.
        /// </summary>
        public InstalledSoftwareBaseInfo()
        {
        }

        /// <summary>
        /// It holds software product name.
        /// </summary>
        [JsonProperty(PropertyName = "DisplayName")]
        public string Name { get; set; }

        /// <summary>
        /// It holds software product publisher
        /// </summary>
        public string Publisher { get; set; }

        /// <summary>
        /// It holds software product version
        /// </summary>
        [JsonProperty(PropertyName = "DisplayVersion")]
        public string Version { get; set; }
    }
}
