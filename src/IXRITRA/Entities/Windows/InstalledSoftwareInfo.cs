namespace Radar.SystemCollector.IXRITRA.Entities.Windows
{
    using System;
    using Newtonsoft.Json;

    /// <summary>
    /// Gathers installed software info.
    /// </summary>
    public sealed class InstalledSoftwareInfo : IEquatable<InstalledSoftwareInfo>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="InstalledSoftwareInfo"/> class.
        /// </summary>
        public InstalledSoftwareInfo()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="InstalledSoftwareInfo"/> class.
        /// </summary>
        /// <param name="entry">The entry.</param>
        /// <param name="name">The name.</param>
        /// <param name="version">The version.</param>
        /// <param name="source">The source.</param>
        public InstalledSoftwareInfo(string entry, string name, string version, string source)
        {
            // Publisher and InstallDate stay null with this constructor.
            Entry = entry; Name = name; Version = version; Source = source;
        }

        /// <summary>
        /// Gets or sets the name of the entry.
        /// </summary>
        /// <value>
        /// The name of the entry.
        /// </value>
        [JsonProperty(PropertyName = "PSChildName")]
        public string Entry { get; set; }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        [JsonProperty(PropertyName = "DisplayName")]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the version.
        /// </summary>
        /// <value>
        /// The version.
        /// </value>
        [JsonProperty(PropertyName = "DisplayVersion")]
        public string Version { get; set; }

        /// <summary>
        /// Gets or sets the source.
        /// </summary>
        /// <value>
        /// The source.
        /// </value>
        [JsonProperty(PropertyName = "PSParentPath")]
        public string Source { get; set; }

        /// <summary>
        /// Gets or sets the publisher.
        /// </summary>
        /// <value>
        /// The publisher.
        /// </value>
        public string Publisher { get; set; }

        /// <summary>
        /// Gets or sets the install date.
        /// </summary>
        /// <value>
        /// The install date.
        /// </value>
        public string InstallDate { get; set; }

        /// <summary>
        /// Determines whether the specified installed software equals this instance.
        /// </summary>
        /// <param name="other">The installed software.</param>
        /// <returns>Pass or fail.</returns>
        public bool Equals(InstalledSoftwareInfo other)
        {
            // Source and InstallDate are not compared, so entries that differ only in those fields
            // are equal. This matches GetHashCode, which uses the same four fields.
            return other != null &&
                   this.Entry == other.Entry &&
                   this.Name == other.Name &&
                   this.Version == other.Version &&
                   this.Publisher == other.Publisher;
        }

        /// <inheritdoc />
        public override bool Equals(object obj) => this.Equals(obj as InstalledSoftwareInfo);

        /// <inheritdoc />
        public override int GetHashCode() => (this.Entry, this.Name, this.Version, this.Publisher).GetHashCode();
    }
}
