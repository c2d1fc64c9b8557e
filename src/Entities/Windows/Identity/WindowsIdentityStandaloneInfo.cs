using Radar.SystemCollector.Common;
using System;
using NLog;

namespace Radar.SystemCollector.Entities.Windows.Identity
{
    /// <summary>
    /// Standalone type for Windows identity information. This type is still recognized as Standalone.
    /// This was only moved to new location due to back-compatibility issues.
    /// It will be removed in future versions.
    /// </summary>
    public sealed class WindowsIdentityStandaloneInfo : ICommonWindowsDataCollector
    {
        /// <summary>
        /// Logger instance
        /// </summary>
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// .ctor for <see cref="WindowsIdentityStandaloneInfo" />.
        /// </summary>
        /// <param name="winsName">It holds windows host name.</param>
        /// <param name="collectionInfoData">It holds collector information data.</param>
        /// <param name="windowsIdentityInfoData">It holds Windows Identity information.</param>
        /// <exception cref="ArgumentNullException">
        /// Collection Info is null or incomplete.
        /// Windows Identity information is null.
        /// </exception>
        public WindowsIdentityStandaloneInfo(string winsName, CollectionInfo collectionInfoData,
                                             WindowsIdentityInfo windowsIdentityInfoData)
        {
            // A missing ProductVersion is treated the same as missing collection info and throws
            // ArgumentNullException.
            if (collectionInfoData == null || string.IsNullOrEmpty(collectionInfoData.ProductVersion))
            {
                Log.Error("Cannot initialize Identity standalone data properly since collection info is null or incomplete.");
                throw new ArgumentNullException(nameof(collectionInfoData));
            }

            if (windowsIdentityInfoData == null)
            {
                Log.Error("Cannot initialize Identity standalone data properly since identity info data is null.");
                throw new ArgumentNullException(nameof(windowsIdentityInfoData));
            }

            // An unset end time is filled with the current UTC time; this changes the instance the
            // caller passed in.
            if (collectionInfoData.EndDateTime == default(DateTime))
            {
                collectionInfoData.EndDateTime = DateTime.UtcNow;
            }

            // A null host name is stored as an empty string.
            Hostname = winsName ?? string.Empty;
            CollectionInfoData = collectionInfoData;
            WindowsIdentityInfoData = windowsIdentityInfoData;
        }

        /// <summary>
        /// Holds windows host name.
        /// </summary>
        public string Hostname { get; }

        /// <summary>
        /// It holds collector information data.
        /// </summary>
        public CollectionInfo CollectionInfoData { get; }

        /// <summary>
        /// It holds Windows Identity information.
        /// </summary>
        public WindowsIdentityInfo WindowsIdentityInfoData { get; }
    }
}
