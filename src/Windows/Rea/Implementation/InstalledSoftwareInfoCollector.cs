/*
 * Builds the list of installed programs from the two Uninstall registry keys. It skips entries
 * with no readable DisplayName and entries whose DisplayName contains a KB number, then appends an
 * Internet Explorer entry read from its own key. The public constructor does all the reading at
 * once and throws when the registry pass finds nothing. The private constructor lets the JSON
 * serializer restore a saved list. Cancellation is checked once per registry path and once more
 * before the result is stored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Newtonsoft.Json;
using NLog;
using Radar.SystemCollector.CustomExceptions;
using Radar.SystemCollector.IXRITRA.Entities.Windows;
using Radar.SystemCollector.Utilities.RegistryEntry.Implementation;
using System.Text.RegularExpressions;

namespace Radar.SystemCollector.Windows.Rea.Implementation
{
	public sealed class InstalledSoftwareInfoCollector
	{
		private static readonly Logger Log = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Matches "KB" followed by digits anywhere in a DisplayName, so a name such as "Update for
        /// X (KB123456)" counts as an update and is left out.
        /// </summary>
        private const string WindowsUpdatesPattern = "KB[0-9]+";

		/// <summary>
		/// Both paths are read in this order, and a later entry with the same name and version as
		/// an earlier one is skipped, so the first path's entry wins.
		/// </summary>
		private static readonly string[] RegistryPaths =
		{
			@"SOFTWARE\Wow6432Node\Microsoft\Windows\CurrentVersion\Uninstall",
			@"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\"
		};

		public InstalledSoftwareInfoCollector(CancellationToken token)
		{
			Log.Info("Third party software products collection started...");
			var softwareCollection = new List<InstalledSoftwareInfo>();
			foreach(var registryPath in RegistryPaths)
			{
				using(var registryKey = RegistryUtilities.OpenSubKeyForReading(registryPath))
				{
                    // Keeps only subkeys whose DisplayName can be read and holds no KB number.
                    // When the key can't be opened, registryKey is null and the list is empty. The
                    // filter is deferred, so it runs during the foreach below, after the
                    // cancellation check.
                    IEnumerable<string> installKeyNames = registryKey?.GetSubKeyNames().Where(subKey =>
                         !string.IsNullOrEmpty(subKey) &&
                         RegistryUtilities.TryGetValueFromRegistry($"{registryKey.Name}\\{subKey}", "DisplayName", out var keyName) &&
                         !Regex.IsMatch(keyName, WindowsUpdatesPattern)) ?? Enumerable.Empty<string>();

                    token.ThrowIfCancellationRequested();

                    foreach (string installKeyName in installKeyNames)
                    {
						var displayName = RegistryUtilities.GetValueFromRegistry($"{registryKey.Name}\\{installKeyName}", 
                            "DisplayName");
						var displayVersion = RegistryUtilities.GetValueFromRegistry($"{registryKey.Name}\\{installKeyName}", 
                            "DisplayVersion");
						// Names are compared ignoring case, so the same product listed under both
						// paths, or twice under one path, goes on to the version comparison.
						var searchResults = softwareCollection.Where(software => string.Equals(software.Name, displayName, StringComparison.OrdinalIgnoreCase)).ToList();

						if(searchResults.Any())
						{
							// A matching version (case ignored) marks a duplicate, which is
							// skipped. A different version is still added, after the warning.
							if(searchResults.Exists(software => string.Equals(software.Version, displayVersion, StringComparison.OrdinalIgnoreCase)))
							{
								continue;
							}
							else
							{
								Log.Warn("More than one third party software product named " + displayName + " is detected. One of them could be false positive.");
							}
						}

						softwareCollection.Add(new InstalledSoftwareInfo
						{
							Name = displayName,
							Version = displayVersion,
							Source = registryKey.Name,
							Entry = installKeyName,
							Publisher = RegistryUtilities.GetValueFromRegistry($"{registryKey.Name}\\{installKeyName}", "Publisher"),
							InstallDate = RegistryUtilities.GetValueFromRegistry($"{registryKey.Name}\\{installKeyName}", "InstallDate")
						});
					}
				}
			}
			var countOfDetectedSoftwareProducts = softwareCollection.Count;
			// Only the registry pass counts here. If that pass found nothing, Internet Explorer is
			// never tried and the constructor throws, so the Internet Explorer entry alone can't
			// make collection succeed.
			if(countOfDetectedSoftwareProducts < 1)
			{
				Log.Warn("No installed third party software products has been found - gathering has failed. See previous logs for details");
				throw new InstalledSoftwareInfoCollectorException("Installed software list gathering has failed.");
			}
            if (TryGetIeSoftwareInfo(out InstalledSoftwareInfo ieInfo))
            {
                softwareCollection.Add(ieInfo);
                countOfDetectedSoftwareProducts++;
            }
            token.ThrowIfCancellationRequested();
			Log.Info($"There are {countOfDetectedSoftwareProducts} installed third party software products");
			SoftwareCollection = softwareCollection.AsEnumerable();
			Log.Info("Third party software products collection ended.");
		}

		[JsonConstructor]
		private InstalledSoftwareInfoCollector(IEnumerable<InstalledSoftwareInfo> softwareCollection)
		{
			SoftwareCollection = softwareCollection;
		}

		public IEnumerable<InstalledSoftwareInfo> SoftwareCollection { get; }

		/// <summary>
		/// Prefers svcVersion over Version under the Internet Explorer key. Source records which of
		/// the two values was used, and output stays null when neither can be read.
		/// </summary>
		private static bool TryGetIeSoftwareInfo(out InstalledSoftwareInfo output)
		{
			output = null;

			if (RegistryUtilities.TryGetValueFromRegistry(@"SOFTWARE\Microsoft\Internet Explorer", "svcVersion", out var version))
			{
				output = new InstalledSoftwareInfo
				{
					Name = "Internet Explorer",
					Version = version,
					Source = @"\SOFTWARE\Microsoft\Internet Explorer\svcVersion",
					Entry = "Internet Explorer",
					Publisher = "Microsoft Corporation",
					InstallDate = string.Empty
				};
				return true;
			}
			else if (RegistryUtilities.TryGetValueFromRegistry(@"SOFTWARE\Microsoft\Internet Explorer", "Version", out version))
			{
				output = new InstalledSoftwareInfo
				{
					Name = "Internet Explorer",
					Version = version,
					Source = @"\SOFTWARE\Microsoft\Internet Explorer\Version",
					Entry = "Internet Explorer",
					Publisher = "Microsoft Corporation",
					InstallDate = string.Empty
				};
				return true;
			}
			return false;
		}
	}
}
