namespace Radar.SystemCollector.IXRITRA.Entities
{
    using System.Collections.Generic;

    /// <summary>
    /// Stores data about hardware of system.
    /// </summary>
    public class HardwareInfo
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="HardwareInfo"/> class.
        /// </summary>
        public HardwareInfo()
        {
            // Both lists start empty, so a freshly built instance never has null collections,
            // although the setters still accept null.
            Processors = new List<string>();
            PhysicalDisks = new List<PhysicalDisk>();
        }

        /// <summary>
        /// Gets or sets the CPUs.
        /// </summary>
        /// <value>
        /// The CPUs.
        /// </value>
        public List<string> Processors { get; set; }

        /// <summary>
        /// Gets or sets the system manufacturer.
        /// </summary>
        /// <value>
        /// The system manufacturer.
        /// </value>
        public string SystemManufacturer { get; set; }

        /// <summary>
        /// Gets or sets the system model.
        /// </summary>
        /// <value>
        /// The system model.
        /// </value>
        public string SystemModel { get; set; }

        /// <summary>
        /// Gets or sets the type of the system.
        /// </summary>
        /// <value>
        /// The type of the system.
        /// </value>
        public string SystemType { get; set; }

        /// <summary>
        /// Gets or sets the system memory.
        /// </summary>
        /// <value>
        /// The system memory.
        /// </value>
        public virtual string SystemMemory { get; set; }

        /// <summary>
        /// Gets or sets the bios.
        /// </summary>
        /// <value>
        /// The bios.
        /// </value>
        public virtual string Bios { get; set; }

        /// <summary>
        /// Gets or sets the disks.
        /// </summary>
        /// <value>
        /// The disks.
        /// </value>
        public List<PhysicalDisk> PhysicalDisks { get; set; }
    }
}
