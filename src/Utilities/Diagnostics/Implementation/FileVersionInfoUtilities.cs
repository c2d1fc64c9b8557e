namespace Radar.SystemCollector.Utilities.Diagnostics.Implementation
{
    using System.Diagnostics;
    using System.Reflection;

    /// <summary>
    /// Contains helper methods for accessing file version of the application.
    /// </summary>
    public static class FileVersionInfoUtilities
    {
        /// <summary>
        /// Returns current product version from file.
        /// </summary>
        /// <returns>Product version.</returns>
        public static string GetProductVersion()
        {
            // Reads the version resource of the file this assembly was loaded from, not the
            // assembly version attribute.
            return FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).ProductVersion;
        }
    }
}
