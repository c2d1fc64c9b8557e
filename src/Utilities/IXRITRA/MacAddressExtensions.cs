namespace Radar.SystemCollector.Utilities.IXRITRA
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Net.NetworkInformation;

    /// <summary>
    /// Defines additional MAC address conversion methods.
    /// </summary>
    public static class MacAddressExtensions
    {
        /// <summary>
        /// The desired physical address length.
        /// </summary>
        private const int PhysicalAddressLength = 6;

        /// <summary>
        /// Gets hex string representation of MAC address with a specified separator.
        /// </summary>
        /// <param name="pAddress">The physical address.</param>
        /// <param name="forceZeroAddress">If <c>true</c> returns desired length 00:00:00:00:00:00 address when unable to represent data in specified format, otherwise returns empty string.</param>
        /// <param name="separator">Optional string separator.</param>
        /// <returns>MAC address in a desired format.</returns>
        public static string GetHexMacAddress(this PhysicalAddress pAddress, bool forceZeroAddress = false, string separator = ":")
        {
            // A null address is handled like an address of the wrong length.
            IEnumerable<byte> addressBytes = pAddress?.GetAddressBytes();
            // Only 6-byte addresses are formatted; any other length gives an empty string, or all
            // zeros when forceZeroAddress is set.
            if (addressBytes == null || addressBytes.Count() != PhysicalAddressLength)
            {
                addressBytes = forceZeroAddress ? Enumerable.Repeat((byte)0, PhysicalAddressLength) : Enumerable.Empty<byte>();
            }

            // Upper-case two-digit hex per byte, for example "0A:1B:2C:3D:4E:5F" with the default
            // separator. Empty input gives an empty string.
            return string.Join(separator, addressBytes.Select(x => x.ToString("X2")));
        }
    }
}
