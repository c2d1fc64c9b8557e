/*
 * Holds regular expression patterns that pick out Python package metadata files and certain Java
 * archives by path or name.
 */
namespace Radar.SystemCollector.Utilities.TargetedFiles.Implementation
{
    public static class TargetedFilesUtilities
    {
        /// <summary>
        /// Accepts either a backslash or a forward slash before METADATA.
        /// </summary>
        public const string PythonPackageTextPattern = @"\.dist-info[\\/]METADATA";

        internal const string Log4JFileNamesPattern = @"log4j.*\.jar$";

        internal const string Spring4ShellFileNamesPattern = @"spring-beans.*\.jar$";

        internal const string ApacheCommonsTextPattern = @"commons-text.*\.jar$";
    }
}
