/*
 * Checks how OS type, update method and hostname are derived from raw fields that are read from
 * JSON.
 */
using Newtonsoft.Json;
using Radar.SystemCollector.IXRITRA.Entities.Windows;
using Xunit;

namespace Radar.SystemCollector.Tests
{
    /// <summary>
    /// The raw fields are protected, so each case reads them from JSON as a saved result does.
    /// </summary>
    public class WindowsOsInfoTests
    {
        private static WindowsOsInfo Read(string json) => JsonConvert.DeserializeObject<WindowsOsInfo>(json);

        /// <summary>
        /// ProductType 2 gives Domain Controller whatever the name, and 4 gives no type; without a
        /// usable ProductType the name decides, Server if it contains server in any case, else
        /// Workstation; no fields give an empty type.
        /// </summary>
        [Theory]
        [InlineData("{ 'ProductType': '2', 'ProductName': 'Windows Server 2022' }", "Domain Controller")]
        [InlineData("{ 'ProductType': '4' }", "")]
        [InlineData("{ 'ProductName': 'Windows SERVER 2016' }", "Server")]
        [InlineData("{ 'ProductType': 'n/a', 'ProductName': 'Windows 11 Pro' }", "Workstation")]
        [InlineData("{ }", "")]
        public void TypeComesFromTheProductTypeElseFromTheName(string json, string expected)
        {
            Assert.Equal(expected, Read(json).Type);
        }

        /// <summary>
        /// With AutoUpdate 0, options 2, 3 and 4 map to notify download, notify install and
        /// schedule, and any other or missing option maps to Auto; AutoUpdate 1 means Manual
        /// whatever the option; no policy values give Unknown.
        /// </summary>
        [Theory]
        [InlineData("{ 'AutoUpdate': 0, 'AutoUpdateOptions': 2 }", WindowsUpdateOptions.NotifyDownload)]
        [InlineData("{ 'AutoUpdate': 0, 'AutoUpdateOptions': 3 }", WindowsUpdateOptions.NotifyInstall)]
        [InlineData("{ 'AutoUpdate': 0, 'AutoUpdateOptions': 4 }", WindowsUpdateOptions.Schedule)]
        [InlineData("{ 'AutoUpdate': 0, 'AutoUpdateOptions': 7 }", WindowsUpdateOptions.Auto)]
        [InlineData("{ 'AutoUpdate': 0 }", WindowsUpdateOptions.Auto)]
        [InlineData("{ 'AutoUpdate': 1, 'AutoUpdateOptions': 4 }", WindowsUpdateOptions.Manual)]
        [InlineData("{ }", WindowsUpdateOptions.Unknown)]
        public void UpdateMethodFollowsThePolicyValues(string json, WindowsUpdateOptions expected)
        {
            Assert.Equal(expected, Read(json).UpdateMethod);
        }

        [Fact]
        public void HostnameNeedsTheDomain()
        {
            // A computer name with no domain gives an empty hostname.
            Assert.Equal(string.Empty, Read("{ 'ComputerName': 'APP01' }").Hostname);
        }
    }
}
