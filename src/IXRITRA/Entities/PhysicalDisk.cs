namespace Radar.SystemCollector.IXRITRA.Entities
{
    using System;
    using System.Globalization;
    using Humanizer;
    using Humanizer.Bytes;
    using Newtonsoft.Json;

    /// <summary>
    /// The physical disk info.
    /// </summary>
    public class PhysicalDisk
    {
        /// <summary>
        /// Gets the manufacturer name.
        /// </summary>
        /// <value>
        /// The manufacturer name.
        /// </value>
        [JsonIgnore]
        public string ManufacturerName =>
            !string.IsNullOrEmpty(Manufacturer) && !Manufacturer.StartsWith("(") && !Manufacturer.Equals("General", StringComparison.InvariantCultureIgnoreCase)
                ? Manufacturer
                : string.Empty;

        /// <summary>
        /// Gets or sets the model.
        /// </summary>
        /// <value>
        /// The model.
        /// </value>
        public string Model { get; set; }

        /// <summary>
        /// Gets or sets the type of the medium.
        /// </summary>
        /// <value>
        /// The type of the medium.
        /// </value>
        public string MediaType { get; set; }

        /// <summary>
        /// Gets or sets the capacity.
        /// </summary>
        /// <value>
        /// The capacity.
        /// </value>
        public string Capacity
        {
            get
            {
                // Derived from the stored byte count; a missing or non-numeric count gives an
                // empty string.
                if (string.IsNullOrEmpty(CapacityInBytes) || !long.TryParse(CapacityInBytes, out long capacity))
                {
                    return string.Empty;
                }

                // Humanizer uses 1024-based units, for example 500107862016 bytes is shown as
                // "465.8 GB".
                return capacity.Bytes().ToString("0.# GB", new CultureInfo("en-US"));
            }

            // The setter parses text such as "465.8 GB" back to whole bytes, so a round trip gives
            // the rounded size, not the original count. Text that cannot be parsed clears the
            // size.
            set => this.CapacityInBytes = !string.IsNullOrEmpty(value) && ByteSize.TryParse(value, out ByteSize parsedValue)
                   ? parsedValue.Bytes.ToString("0", new CultureInfo("en-US"))
                   : string.Empty;
        }

        /// <summary>
        /// Gets or sets the serial number.
        /// </summary>
        /// <value>
        /// The serial number.
        /// </value>
        public string SerialNumber { get; set; }

        /// <summary>
        /// Gets or sets the firmware revision.
        /// </summary>
        /// <value>
        /// The firmware revision.
        /// </value>
        public string FirmwareRevision { get; set; }

        /// <summary>
        /// Gets or sets the type of the interface.
        /// </summary>
        /// <value>
        /// The type of the interface.
        /// </value>
        public string InterfaceType { get; set; }

        /// <summary>
        /// Size of physical disk in bytes.
        /// </summary>
        [JsonProperty(PropertyName = "Size")]
        public string CapacityInBytes { get; set; }

        /// <summary>
        /// This property used only for deserialization.
        /// </summary>
        /// <value>
        /// The manufacturer.
        /// </value>
        [JsonProperty]
        internal string Manufacturer { get; set; }
    }
}
