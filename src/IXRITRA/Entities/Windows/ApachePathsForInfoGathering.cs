using System.Collections.Generic;
using System.IO;

namespace Radar.SystemCollector.IXRITRA.Entities.Windows
{
    /// <summary>
    /// Contains all counterpart paths for Apache to be possibly evaluated when collected info
    /// </summary>
    public static class ApachePathsForInfoGathering
    {
        /// <summary>
        /// Default system volume for Windows environment
        /// </summary>
        public const string DefaultSystemVolume = @"C:\";

        /// <summary>
        /// A collection of possible paths to get display icon executable from that holds the exact Apache version which Apache info collector checks Default system volume is C:\
        /// </summary>
        private static readonly string[] Paths =
        {
            Path.Combine(DefaultSystemVolume, @"Apache24\bin\httpd.exe"),
            Path.Combine(DefaultSystemVolume, @"Apache\bin\httpd.exe"),
            Path.Combine(DefaultSystemVolume, @"Program Files\Apache Group\Apache2\bin\httpd.exe"),
            Path.Combine(DefaultSystemVolume, @"Program Files\Apache Group\Apache2.2\bin\httpd.exe"),
            Path.Combine(DefaultSystemVolume, @"Program Files\Apache Group\Apache24\bin\httpd.exe"),
            Path.Combine(DefaultSystemVolume, @"Program Files (x86)\Apache Group\Apache2\bin\httpd.exe"),
            Path.Combine(DefaultSystemVolume, @"Program Files (x86)\Apache Group\Apache2.2\bin\httpd.exe"),
            Path.Combine(DefaultSystemVolume, @"Program Files (x86)\Apache Group\Apache24\bin\httpd.exe"),
            Path.Combine(DefaultSystemVolume, @"Program Files\Apache Software Foundation\Apache2\bin\httpd.exe"),
            Path.Combine(DefaultSystemVolume, @"Program Files\Apache Software Foundation\Apache2.2\bin\httpd.exe"),
            Path.Combine(DefaultSystemVolume, @"Program Files\Apache Software Foundation\Apache24\bin\httpd.exe"),
            Path.Combine(DefaultSystemVolume, @"Program Files (x86)\Apache Software Foundation\Apache2\bin\httpd.exe"),
            Path.Combine(DefaultSystemVolume, @"Program Files (x86)\Apache Software Foundation\Apache2.2\bin\httpd.exe"),
            Path.Combine(DefaultSystemVolume, @"Program Files (x86)\Apache Software Foundation\Apache24\bin\httpd.exe")
        };

        /// <summary>
        /// Gets a collection of evaluated paths for Apache working only when collected info
        /// </summary>
        /// <param name="systemVolume">System volume
        /// If not specified, <see cref="DefaultSystemVolume" /> will be used.</param>
        /// <returns>A collection of possible paths to get display icon executable from that holds the exact Apache version which Apache info collector checks</returns>
        public static IEnumerable<string> GetPaths(string systemVolume = DefaultSystemVolume)
        {
            // A null, blank or same-as-default volume leaves the defaults unchanged; the
            // comparison ignores case.
            bool isCustomVolume = !string.IsNullOrWhiteSpace(systemVolume) &&
                                  !string.Equals(systemVolume, DefaultSystemVolume, System.StringComparison.InvariantCultureIgnoreCase);

            foreach (string path in Paths)
            {
                // Replace swaps every occurrence of "C:\". Example: "D:\" turns
                // "C:\Apache24\bin\httpd.exe" into "D:\Apache24\bin\httpd.exe".
                yield return isCustomVolume && path.StartsWith(DefaultSystemVolume) ?
                    path.Replace(DefaultSystemVolume, systemVolume) :
                    path;
            }
        }
    }
}
