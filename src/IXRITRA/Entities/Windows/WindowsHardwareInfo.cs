namespace Radar.SystemCollector.IXRITRA.Entities.Windows
{
    using Humanizer.Bytes;
    using Newtonsoft.Json;

    /// <summary>
    /// Defines Windows hardware information represented as <see cref="HardwareInfo"/>.
    /// </summary>
    public class WindowsHardwareInfo : HardwareInfo
    {
        /// <summary>
        /// Gets the system memory.
        /// </summary>
        /// <value>
        /// The system memory.
        /// </value>
        [JsonIgnore]
        public override string SystemMemory
        {
            get
            {
                // TotalPhysicalMemory is a byte count as text; a missing or non-numeric value
                // gives an empty string.
                if (string.IsNullOrEmpty(TotalPhysicalMemory) || !long.TryParse(TotalPhysicalMemory, out long totalRam))
                {
                    return string.Empty;
                }

                // Whole 1024-based megabytes, for example 8589934592 bytes gives "8192 MB".
                return ByteSize.FromBytes(totalRam).ToString("0 MB");
            }
        }

        /// <summary>
        /// Gets the bios.
        /// </summary>
        /// <value>
        /// The bios.
        /// </value>
        [JsonIgnore]
        public override string Bios
        {
            // All three parts are required; if any part is empty the whole value is empty,
            // otherwise the result has the form "Vendor Version, Date".
            get => string.IsNullOrEmpty(BiosVendor) || string.IsNullOrEmpty(BiosVersion) || string.IsNullOrEmpty(BiosReleaseDate)
                ? string.Empty
                : BiosVendor + " " + BiosVersion + ", " + BiosReleaseDate;
        }

        /// <summary>
        /// Gets or sets the total physical memory.
        /// </summary>
        /// <value>
        /// The total physical memory.
        /// </value>
        [JsonProperty]
        protected string TotalPhysicalMemory { get; set; }

        /// <summary>
        /// Gets or sets the bios vendor.
        /// </summary>
        /// <value>
        /// The bios vendor.
        /// </value>
        [JsonProperty]
        protected string BiosVendor { get; set; }

        /// <summary>
        /// Gets or sets the bios version.
        /// </summary>
        /// <value>
        /// The bios version.
        /// </value>
        [JsonProperty]
        protected string BiosVersion { get; set; }

        /// <summary>
        /// Gets or sets the release date.
        /// </summary>
        /// <value>
        /// The release date.
        /// </value>
        [JsonProperty]
        protected string BiosReleaseDate { get; set; }
    }
}
