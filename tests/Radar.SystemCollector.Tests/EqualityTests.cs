/*
 * Pins down which fields take part in equality and hash codes for update, missing-update,
 * installed-software and port entities: article lists compare regardless of order, status and
 * publisher count, source and install date do not.
 */
using System.Collections.Generic;
using Radar.SystemCollector.Entities;
using Radar.SystemCollector.Entities.Windows;
using Radar.SystemCollector.IXRITRA.Entities;
using Radar.SystemCollector.IXRITRA.Entities.Windows;
using Xunit;

namespace Radar.SystemCollector.Tests
{
    public class EqualityTests
    {
        /// <summary>
        /// Builds updates that differ only in title and article list; every other field is fixed so
        /// each test isolates those two.
        /// </summary>
        private static WindowsUpdateInfo Update(string title, params string[] articles) => new WindowsUpdateInfo
        {
            UpdateId = "6f0a1c2e",
            Title = title,
            Articles = new List<string>(articles),
            Bulletins = new List<string>(),
            SupersededUpdates = new List<string> { "a", "b" }
        };

        [Fact]
        public void UpdatesAreEqualWhateverTheOrderOfTheirIds()
        {
            // The same articles in another order must be equal and hash alike; a different title,
            // or an extra article, breaks equality.
            Assert.Equal(Update("KB1", "1", "2"), Update("KB1", "2", "1"));
            Assert.Equal(Update("KB1", "1", "2").GetHashCode(), Update("KB1", "2", "1").GetHashCode());
            Assert.NotEqual(Update("KB1", "1", "2"), Update("KB2", "1", "2"));
            Assert.NotEqual(Update("KB1", "1"), Update("KB1", "1", "2"));
        }

        [Fact]
        public void MissingUpdatesDifferByStatus()
        {
            // The same update with a different status must not be equal.
            Assert.Equal(new MissingUpdatesInfo(UpdateStatus.Missing, Update("KB1")), new MissingUpdatesInfo(UpdateStatus.Missing, Update("KB1")));
            Assert.NotEqual(new MissingUpdatesInfo(UpdateStatus.Missing, Update("KB1")), new MissingUpdatesInfo(UpdateStatus.RebootPending, Update("KB1")));
        }

        [Fact]
        public void InstalledSoftwareIgnoresSourceAndInstallDate()
        {
            // Source and install date differ between these two, yet they are expected equal with
            // the same hash; changing the publisher afterwards makes them differ.
            var native = new InstalledSoftwareInfo("editor", "Editor", "1.0", "native") { Publisher = "Acme", InstallDate = "20240101" };
            var wow = new InstalledSoftwareInfo("editor", "Editor", "1.0", "wow6432node") { Publisher = "Acme" };

            Assert.Equal(native, wow);
            Assert.Equal(native.GetHashCode(), wow.GetHashCode());
            wow.Publisher = "Other";
            Assert.NotEqual(native, wow);
        }

        [Fact]
        public void PortsAreEqualByNumberAndProtocol()
        {
            // The same number over a different protocol is a different port.
            Assert.Equal(new LimitedPortInfo(53, TransportProtocol.UDP), new LimitedPortInfo(53, TransportProtocol.UDP));
            Assert.NotEqual(new LimitedPortInfo(53, TransportProtocol.TCP), new LimitedPortInfo(53, TransportProtocol.UDP));
        }
    }
}
