namespace Radar.SystemCollector.Utilities.RegistryEntry.Implementation
{
    using System;
    using System.Security;
    using NLog;
    using Radar.SystemCollector.Entities.Windows;
    using Radar.SystemCollector.Utilities.Sanitization.Implementation;
    using Registry = Microsoft.Win32.Registry;
    using RegistryKey = Microsoft.Win32.RegistryKey;
    using StringExtensions = Radar.SystemCollector.Utilities.Sanitization.Implementation.StringExtensions;

    /// <summary>
    /// Reads info from registry.
    /// </summary>
    public static class RegistryUtilities
    {
        /// <summary>
        /// Default key.
        /// </summary>
        private const string DefaultKey = "HKEY_LOCAL_MACHINE";

        /// <summary>
        /// Tries to get string from 'HKEY_LOCAL_MACHINE\PathToKey\ValueName'.
        /// </summary>
        /// <param name="pathToKey">
        /// Path to key.
        /// </param>
        /// <param name="valueName">
        /// Value name.
        /// </param>
        /// <param name="output">
        /// Out string.
        /// </param>
        /// <returns>
        /// <see langword="true" /> if success.
        /// </returns>
        public static bool TryGetValueFromRegistry(string pathToKey, string valueName, out string output)
        {
            // An existing but empty value also returns false; it cannot be told apart from a
            // missing one.
            output = GetValueFromRegistry(pathToKey, valueName);
            return output != string.Empty;
        }

        /// <summary>
        /// Gets string from 'HKEY_LOCAL_MACHINE\PathToKey\ValueName'.
        /// </summary>
        /// <param name="pathToKey">
        /// Path to key.
        /// </param>
        /// <param name="valueName">
        /// Value name.
        /// </param>
        /// <returns>
        /// <see cref="string"/> value. If RegistryKey or Value was not found, method returns <see cref="string.Empty"/>.
        /// </returns>
        public static string GetValueFromRegistry(string pathToKey, string valueName)
        {
            object value = null;
            // Relative paths get the HKLM root, for example "SOFTWARE\X" becomes
            // "HKEY_LOCAL_MACHINE\SOFTWARE\X". The StartsWith check is case-sensitive and
            // culture-based.
            string key = !pathToKey.StartsWith(DefaultKey) ? $"{DefaultKey}\\{pathToKey}" : pathToKey;
            try
            {
                // Registry.GetValue returns null when the key does not exist, and the default
                // given here when only the value is missing; both become an empty string below.
                value = Registry.GetValue(key, valueName, null);
            }
            catch (SecurityException ex)
            {
                Log.Error(ex, "Not enough permissions required to read " + valueName + " from the registry key.");
            }
            catch (ArgumentException ex)
            {
                Log.Error(ex, "A key " + pathToKey + " does not begin with a valid registry root.");
            }

            // Non-string values go through ToString, so a DWORD becomes its decimal text, which
            // GetIntegerValueFromRegistry then parses.
            return value?.ToString().TrimExtended() ?? string.Empty;
        }

        /// <summary>
        /// Gets string as integer from 'HKEY_LOCAL_MACHINE\PathToKey\ValueName'.
        /// </summary>
        /// <param name="pathToKey">
        /// Path to key.
        /// </param>
        /// <param name="valueName">
        /// Value name.
        /// </param>
        /// <returns>
        /// <see cref="int"/> value or <see langword="null"/>.
        /// </returns>
        public static int? GetIntegerValueFromRegistry(string pathToKey, string valueName)
        {
            // Parses with the current culture; an empty or non-numeric value gives null instead of
            // throwing.
            return int.TryParse(GetValueFromRegistry(pathToKey, valueName), out int value) ? value : (int?)null;
        }

        /// <summary>
        /// Opens the sub key of 'HKEY_LOCAL_MACHINE' for reading.
        /// </summary>
        /// <param name="pathToKey">The path to key.</param>
        /// <returns>
        /// A subkey requested, or null if the operation failed.
        /// </returns>
        public static RegistryKey OpenSubKeyForReading(string pathToKey)
        {
            return OpenSubKeyForReading(RegistryRoot.HKLM, pathToKey);
        }

        /// <summary>
        /// Opens the sub key for reading.
        /// </summary>
        /// <param name="registryRoot">The base key to open the sub key under.</param>
        /// <param name="pathToKey">The path to key.</param>
        /// <returns>
        /// A subkey requested, or null if the operation failed.
        /// </returns>
        public static RegistryKey OpenSubKeyForReading(RegistryRoot registryRoot, string pathToKey)
        {
            // "\SOFTWARE\X" becomes "SOFTWARE\X\"; OpenSubKey rejects a leading backslash. Always
            // read-only, and the caller owns the returned key.
            pathToKey = pathToKey.TrimStart('\\');
            if (!pathToKey.EndsWith("\\"))
            {
                pathToKey += @"\";
            }

            try
            {
                // Also returns null when the subkey does not exist, the same as for the logged
                // failures.
                return GetBaseKey(registryRoot).OpenSubKey(pathToKey);
            }
            catch (SecurityException ex)
            {
                Log.Error(ex, "Not enough permissions required to open subkey for " + pathToKey + ".");
            }
            catch (ObjectDisposedException ex)
            {
                Log.Error(ex, "A key " + pathToKey + " has been closed and it is not accesible.");
            }

            return null;
        }

        /// <summary>
        /// Gets the base key that the registry root names.
        /// </summary>
        /// <param name="registryRoot">The registry root.</param>
        /// <returns>The base key.</returns>
        private static RegistryKey GetBaseKey(RegistryRoot registryRoot)
        {
            switch (registryRoot)
            {
                case RegistryRoot.HKU:
                    return Registry.Users;
                case RegistryRoot.HKCR:
                    return Registry.ClassesRoot;
                case RegistryRoot.HKCU:
                    return Registry.CurrentUser;
                default:
                    return Registry.LocalMachine;
            }
        }

        /// <summary>
        /// The logger.
        /// </summary>
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();
    }
}
