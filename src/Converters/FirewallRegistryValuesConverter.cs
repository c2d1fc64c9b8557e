namespace Radar.SystemCollector.Converters
{
    /// <summary>
    /// It used for converting firewall registry values.
    /// </summary>
    public class FirewallRegistryValuesConverter
    {
        /// <summary>
        /// It converts protocol number to its predefined name.
        /// </summary>
        /// <param name="protocolNumber">It holds protocol number.</param>
        /// <returns>Protocol name if it exist as given predefined input.</returns>
        public static string ConvertProtocolNumberToName(string protocolNumber)
        {
            // The input is matched exactly as text, so "06" or " 6" do not map to a name.
            switch (protocolNumber)
            {
                case "1":
                    return "ICMP";

                case "2":
                    return "IGMP";

                case "6":
                    return "TCP";

                case "17":
                    return "UDP";

                case "41":
                    return "IPv6";

                case "47":
                    return "GRE";

                case "50":
                    return "ESP";

                case "51":
                    return "AH";

                case "58":
                    return "ICMPv6";

                case "89":
                    return "OSPF";

                case "132":
                    return "SCTP";

                // Numbers not listed, as well as null, are returned unchanged.
                default:
                    return protocolNumber;
            }
        }
    }
}
