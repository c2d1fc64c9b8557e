namespace Radar.SystemCollector.Utilities.WuaLib.Implementation
{
    using System;
    using System.Runtime.InteropServices;
    using NLog;
    using WUApiLib;

    /// <summary>
    /// Provides detailed information about Windows update engine.
    /// </summary>
    public sealed class UpdateAgentInfoWrapper : IDisposable
    {
        /// <summary>
        /// Minimal Windows update agent version required to support all functionality.
        /// </summary>
        private readonly Version minimalAgentVersion = new Version("5.4.3790.1000");

        /// <summary>
        /// Initializes a new instance of the <see cref="UpdateAgentInfoWrapper"/> class.
        /// </summary>
        public UpdateAgentInfoWrapper()
        {
            // A failure here is only logged; Info stays null, and the methods below treat that as
            // "no data".
            try
            {
                Info = (IWindowsUpdateAgentInfo)
                       Activator.CreateInstance(Type.GetTypeFromProgID("Microsoft.Update.AgentInfo"));
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Unable to create Windows updates agent info instance.");
            }
        }

        /// <summary>
        /// Gets an instance of <see cref="IWindowsUpdateAgentInfo" /> class.
        /// </summary>
        public IWindowsUpdateAgentInfo Info { get; private set; }

        /// <summary>
        /// Retrieves the version of Windows update agent component.
        /// </summary>
        /// <returns>Instance of <see cref="Version" /> class when a request was sucessfull otherwise <see langword="null" />.</returns>
        public Version GetAndCheckWuaVersion()
        {
            Version version;
            try
            {
                // A null Info throws inside this try block and ends up as a null return, the same
                // as an unparsable version string.
                version = new Version((string)Info.GetInfo("ProductVersionString"));
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Cannot read a version from a Windows Update Agent.");
                return null;
            }

            // Version compares component by component, so 5.4.3790.999 is lower than
            // 5.4.3790.1000. An older agent only logs a warning and is still returned.
            if (version < this.minimalAgentVersion)
            {
                Log.Warn("Windows Update Agent is not up-to-date");
            }

            Log.Info($"Windows Update Agent version: {version}");

            return version;
        }

        /// <inheritdoc />
        /// <summary>
        /// Releases all resources used by this <see cref="UpdateAgentInfoWrapper"/> instance.
        /// </summary>
        public void Dispose()
        {
            // Setting Info to null after release makes a second Dispose call do nothing.
            if (Info == null)
            {
                return;
            }

            Marshal.FinalReleaseComObject(Info);
            Info = null;
        }

        /// <summary>
        /// The logger.
        /// </summary>
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();
    }
}
