namespace Radar.SystemCollector.IXRITRA.Entities
{
    /// <summary>
    /// Defines IP address information.
    /// </summary>
    public class IpAddressInfo
    {
        /// <summary>
        /// Stores address origin info used internally by prefix origin property.
        /// </summary>
        private int prefixOrigin;

        /// <summary>
        /// Initializes a new instance of the <see cref="IpAddressInfo"/> class.
        /// </summary>
        public IpAddressInfo(string ipAddress, bool isDynamic)
        {
            // The value given here holds only until PrefixOrigin is set, because that setter
            // overwrites IsDynamic.
            IpAddress = ipAddress;
            IsDynamic = isDynamic;
        }

        /// <summary>
        /// Gets or sets the IP address.
        /// </summary>
        /// <value>
        /// The IP address.
        /// </value>
        public string IpAddress { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether IP address is dynamic (true) or not (false).
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is dynamic; otherwise, <c>false</c>.
        /// </value>
        public bool IsDynamic { get; set; }

        /// <summary>
        /// Gets or sets the prefix origin.
        /// </summary>
        /// <value>
        /// The prefix origin.
        /// </value>
        public int PrefixOrigin
        {
            get => this.prefixOrigin;
            set
            {
                this.prefixOrigin = value;
                // Only an origin of exactly 1 marks the address as not dynamic; every other value,
                // including 0, marks it dynamic.
                IsDynamic = value != 1;
            }
        }
    }
}
