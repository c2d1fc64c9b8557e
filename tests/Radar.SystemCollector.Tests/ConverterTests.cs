/*
 * Checks the converters that turn raw service registry values, service status query output and
 * firewall protocol numbers into readable names, including the fallbacks for text they do not
 * recognise.
 */
using Radar.SystemCollector.Converters;
using Xunit;

namespace Radar.SystemCollector.Tests
{
    public class ConverterTests
    {
        /// <summary>
        /// Matching is on the exact text: 3 gives Demand, but 02 is not read as 2 and falls back to
        /// Unknown.
        /// </summary>
        [Theory]
        [InlineData("3", "Demand")]
        [InlineData("02", "Unknown")]
        public void ConvertsStartTypes(string value, string expected)
        {
            Assert.Equal(expected, ServicesValuesConverter.ConvertStartType(value));
        }

        /// <summary>
        /// 52 is 32 + 16 + 4, so three flag names are expected, in rising flag order; 256 and
        /// non-numeric text each give a single Unknown.
        /// </summary>
        [Theory]
        [InlineData("52", new[] { "Adapter Argument Set", "Win32 Own Process", "Win32 Share Process" })]
        [InlineData("256", new[] { "Unknown" })]
        [InlineData("driver", new[] { "Unknown" })]
        public void ConvertsEveryServiceTypeFlagSet(string value, string[] expected)
        {
            Assert.Equal(expected, ServicesValuesConverter.ConvertServiceType(value));
        }

        /// <summary>
        /// Null input yields Unknown rather than an exception.
        /// </summary>
        [Theory]
        [InlineData("0", "Ignore")]
        [InlineData(null, "Unknown")]
        public void ConvertsErrorControls(string value, string expected)
        {
            Assert.Equal(expected, ServicesValuesConverter.ConvertErrorControl(value));
        }

        /// <summary>
        /// The word after the STATE number is taken; output with no STATE line gives UNKNOWN.
        /// </summary>
        [Theory]
        [InlineData("SERVICE_NAME: spooler\n        STATE              : 4  RUNNING\n", "RUNNING")]
        [InlineData("[SC] EnumQueryServicesStatus:OpenService FAILED 1060", "UNKNOWN")]
        public void ConvertsTheStateLine(string query, string expected)
        {
            Assert.Equal(expected, ServicesValuesConverter.ConvertStatus(query));
        }

        /// <summary>
        /// Protocol 6 is TCP; an unlisted number comes back unchanged as text.
        /// </summary>
        [Theory]
        [InlineData("6", "TCP")]
        [InlineData("99", "99")]
        public void ConvertsKnownFirewallProtocolNumbersOnly(string number, string expected)
        {
            Assert.Equal(expected, FirewallRegistryValuesConverter.ConvertProtocolNumberToName(number));
        }
    }
}
