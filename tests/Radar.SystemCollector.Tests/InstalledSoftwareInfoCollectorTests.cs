/*
 * Seeds uninstall keys in both the 32-bit and native registry views plus an Internet Explorer key,
 * then checks the software list the collector builds from them. It joins the registry collection,
 * so its writes never run in parallel with other registry tests and are removed after each test by
 * the base class.
 */
using System.Linq;
using System.Threading;
using Radar.SystemCollector.CustomExceptions;
using Radar.SystemCollector.Windows.Rea.Implementation;
using Xunit;

namespace Radar.SystemCollector.Tests
{
    [Collection(RegistryCollection.Name)]
    public class InstalledSoftwareInfoCollectorTests : RegistryTestBase
    {
        private const string Wow6432Uninstall = @"SOFTWARE\Wow6432Node\Microsoft\Windows\CurrentVersion\Uninstall\";
        private const string NativeUninstall = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\";
        private const string InternetExplorer = @"SOFTWARE\Microsoft\Internet Explorer";

        [Fact]
        public void ListsEachProductOnceFromBothViewsAndAddsInternetExplorer()
        {
            // This entry from the 32-bit view is expected first and keeps its publisher and
            // install date in the result.
            SetValues(Wow6432Uninstall + "Editor",
                ("DisplayName", "Editor"), ("DisplayVersion", "1.0"), ("Publisher", "Acme"), ("InstallDate", "20240101"));
            // The NoName and Hotfix keys are expected to produce no entry.
            SetValues(Wow6432Uninstall + "NoName", ("DisplayVersion", "9.9"));
            SetValues(Wow6432Uninstall + "Hotfix", ("DisplayName", "Security Update (KB5001234)"));
            // The same name in other case with the same version is expected to collapse into the
            // first editor entry, while version 2.0 stays a separate entry named after its
            // lowercased key.
            SetValues(NativeUninstall + "EditorNative", ("DisplayName", "EDITOR"), ("DisplayVersion", "1.0"));
            SetValues(NativeUninstall + "EditorNext", ("DisplayName", "Editor"), ("DisplayVersion", "2.0"));
            SetValues(InternetExplorer, ("svcVersion", "11.0.22621"), ("Version", "9.11.22621"));

            var software = new InstalledSoftwareInfoCollector(CancellationToken.None).SoftwareCollection.ToList();

            // Entries are named by lowercased key name, in reading order, with Internet Explorer
            // last.
            Assert.Equal(new[] { "editor", "editornext", "Internet Explorer" }, software.Select(s => s.Entry));
            Assert.Equal(new[] { "1.0", "2.0", "11.0.22621" }, software.Select(s => s.Version));
            Assert.Equal("Acme", software[0].Publisher);
            Assert.Equal("20240101", software[0].InstallDate);
            // The source is the registry path, with a leading backslash, followed by the name of
            // the value the version came from.
            Assert.Equal(@"\SOFTWARE\Microsoft\Internet Explorer\svcVersion", software[2].Source);

            // An empty svcVersion makes the collector fall back to the Version value.
            SetValues(InternetExplorer, ("svcVersion", string.Empty));

            var internetExplorer = new InstalledSoftwareInfoCollector(CancellationToken.None).SoftwareCollection.Last();

            Assert.Equal("9.11.22621", internetExplorer.Version);
            Assert.Equal(@"\SOFTWARE\Microsoft\Internet Explorer\Version", internetExplorer.Source);
        }

        [Fact]
        public void ThrowsWhenNoUninstallEntryIsFound()
        {
            // Only Internet Explorer data exists; with no uninstall entry at all the constructor
            // throws.
            SetValues(InternetExplorer, ("svcVersion", "11.0.22621"));

            Assert.Throws<InstalledSoftwareInfoCollectorException>(
                () => new InstalledSoftwareInfoCollector(CancellationToken.None));
        }
    }
}
