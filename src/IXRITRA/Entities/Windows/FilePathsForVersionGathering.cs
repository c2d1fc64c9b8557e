using System.Collections.Generic;
using System.IO;

namespace Radar.SystemCollector.IXRITRA.Entities.Windows
{
    /// <summary>
    /// Contains all counterpart paths for Win32_OperatingSystem Version attribute to be possibly evaluated when collected info
    /// </summary>
    public static class FilePathsForVersionGathering
    {
        /// <summary>
        /// Default system root for Windows environment
        /// </summary>
        public const string DefaultSystemRoot = @"C:\Windows";

        /// <summary>
        /// A collection of possible paths to get version written in Win32_OperatingSystem Version attribute from that holds the exact Windows kernel file version information which Windows OS type collector checks
        /// </summary>
        private static readonly string[] Files =
        {
            Path.Combine(DefaultSystemRoot, @"syswow64\msdt.exe")
        };

        /// <summary>
        /// Gets a collection of evaluated paths for Win32_OperatingSystem Version attribute working only when collected info
        /// </summary>
        /// <param name="systemRoot">System root path
        /// If not specified, <see cref="DefaultSystemRoot" /> will be used.</param>
        /// <returns>A collection of possible paths to get version written in Win32_OperatingSystem Version attribute from that holds the exact Windows kernel file version information which Windows OS type collector checks</returns>
        public static IEnumerable<string> GetPaths(string systemRoot = DefaultSystemRoot)
        {
            // A null, blank or default root keeps the default paths; the comparison ignores case.
            bool isCustomSystemRoot = !string.IsNullOrWhiteSpace(systemRoot) && 
                                      !string.Equals(systemRoot, DefaultSystemRoot, System.StringComparison.InvariantCultureIgnoreCase);

            foreach (string file in Files)
            {
                // StartsWith here is culture-sensitive. Example: "D:\Win" gives
                // "D:\Win\syswow64\msdt.exe".
                yield return isCustomSystemRoot && file.StartsWith(DefaultSystemRoot) ? 
                    file.Replace(DefaultSystemRoot, systemRoot) : 
                    file;
            }
        }
    }
}
