/*
 * Gathers Windows update state through the Windows Update Agent API: updates not yet installed,
 * updates installed but waiting for a reboot, and successfully installed updates from the update
 * history. The constructor picks the update source from policy, with WSUS when UseWUServer is "1"
 * and an online service otherwise. It then runs two searches with UpdateSearcherWrapper and one
 * history read, and merges the three results into one collection tagged with UpdateStatus. Outside
 * WSUS it may register the Microsoft Update service, so the instance must be disposed to undo that
 * and release the wrappers. A failed construction disposes itself before rethrowing. The private
 * JSON constructor restores a stored collection with no API calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using Newtonsoft.Json;
using NLog;
using Radar.SystemCollector.Entities.Windows;
using Radar.SystemCollector.IXRITRA.Entities.Windows;
using Radar.SystemCollector.Utilities.RegistryEntry.Implementation;
using Radar.SystemCollector.Utilities.WuaLib.Implementation;

namespace Radar.SystemCollector.Windows.Rea.Implementation
{
    public sealed class WindowsUpdatesInfoCollector : IDisposable
    {
        private const string KbLabel = "KB";
        private const string ProductTypeLabel = "Product";
        private const string DefenderLabel = "Microsoft Defender Antivirus";
        private const string MissingUpdatesCriteria = "IsInstalled=0 AND CategoryIDs contains '0fa1201d-4330-4fa8-8ae9-b877473b6441'";
        private const string PendingUpdatesCriteria = "IsInstalled=1 AND RebootRequired=1";
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// This field is created only in the non-WSUS branch, so it stays null under WSUS; Dispose
        /// relies on null-conditional calls for that case.
        /// </summary>
        private readonly UpdateServiceManagerWrapper serviceManagerWrapper;
        private readonly UpdateSearcherWrapper searcherWrapper;

        // GUID which represents the Microsoft Update service
        private readonly Guid microsoftUpdateServiceId = new Guid("7971F918-A847-4430-9279-4A52D1EFE18D");

        // GUID which represents the Windows Update service
        private readonly Guid windowsUpdateServiceId = new Guid("9482F4B4-E343-43B6-B170-9A65BC822C77");

        public WindowsUpdatesInfoCollector(CancellationToken token, bool isAdminRun = true, bool isUpdateHistoryPresent = true)
        {
            // Any value other than the string "1", including a missing value, selects the online
            // path.
            var usingWsus = RegistryUtilities.GetValueFromRegistry("Software\\Policies\\Microsoft\\Windows\\WindowsUpdate\\AU", "UseWUServer") == "1";

            Log.Info($"Windows updates collection using {(usingWsus ? "Windows Server Update Services (WSUS)" : "Windows Update Server")} started...");

            searcherWrapper = new UpdateSearcherWrapper();
            try
            {
                token.ThrowIfCancellationRequested();
                searcherWrapper.Searcher.Online = true;

                if (usingWsus)
                {
                    // ssManagedServer sends searches to the configured WSUS server, and no service
                    // ID is set on this path.
                    searcherWrapper.Searcher.ServerSelection = WUApiLib.ServerSelection.ssManagedServer;
                }
                else
                {
                    // Only search for Windows updates using internet connection (no SCCM or WSUS)
                    searcherWrapper.Searcher.ServerSelection = WUApiLib.ServerSelection.ssOthers;

                    // Check Microsoft Update service status
                    UpdateServiceStatus updateServiceStatus = UpdateServiceStatus.Unknown;
                    serviceManagerWrapper = new UpdateServiceManagerWrapper();
                    if (serviceManagerWrapper.IsServiceManagerAvailable)
                    {
                        updateServiceStatus = serviceManagerWrapper.GetServiceStatus(microsoftUpdateServiceId);
                        if (updateServiceStatus == UpdateServiceStatus.Absent)
                        {
                            // If Microsoft Update service is not added,
                            // temporarily add Microsoft Update service to detect
                            // updates of Microsoft products.
                            serviceManagerWrapper.AddService(microsoftUpdateServiceId, isAdminRun);
                        }
                    }

                    // Call Windows Host searcher to detect available updates for Microsoft products
                    // If Microsoft Update service was not added successfully yet,
                    // then fallback to use Windows Update.
                    if (serviceManagerWrapper.IsServiceAddedTemporarily || updateServiceStatus == UpdateServiceStatus.Present)
                    {
                        searcherWrapper.Searcher.ServiceID = microsoftUpdateServiceId.ToString();
                        Log.Info("Microsoft Update service (including other Microsoft products) in use.");
                    }
                    else
                    {
                        // This fallback is used when the service manager was unavailable (the
                        // status stays Unknown) or when the status was neither Present nor made
                        // temporary by AddService.
                        searcherWrapper.Searcher.ServiceID = windowsUpdateServiceId.ToString();
                        Log.Info("Windows Update service (only Windows updates) in use.");
                    }
                }

                token.ThrowIfCancellationRequested();
                // Superseded updates are included here so GetMissingUpdates can see the
                // supersedence links and keep only the newest update. The flag is reset before the
                // reboot-pending search.
                searcherWrapper.Searcher.IncludePotentiallySupersededUpdates = true;
                WindowsUpdatesCollection = GetMissingUpdates(searcherWrapper.GetSelectedUpdates(MissingUpdatesCriteria));

                token.ThrowIfCancellationRequested();
                searcherWrapper.Searcher.IncludePotentiallySupersededUpdates = false;

                // WindowsUpdatesCollection holds a deferred LINQ chain. Each enumeration of it,
                // including the one in LogUpdateCounters, reruns the Where and Select steps over
                // the sequences the wrappers returned.
                WindowsUpdatesCollection = WindowsUpdatesCollection
                    .Concat(GetRebootPendingUpdates(searcherWrapper.GetSelectedUpdates(PendingUpdatesCriteria)))
                    .Concat(GetInstalledUpdates(searcherWrapper.GetAllHistoryEntries(isUpdateHistoryPresent)));

                LogUpdateCounters(WindowsUpdatesCollection);

                Log.Info($"Windows updates collection using {(usingWsus ? "Windows Server Update Services (WSUS)" : "Windows Update Server")} ended.");
            }
            catch
            {
                // A failure releases the wrappers and removes a service added temporarily above.
                Dispose();
                // A bare throw keeps the original exception and its stack trace after cleanup.
                throw;
            }
        }

        [JsonConstructor]
        private WindowsUpdatesInfoCollector(IEnumerable<UpdateInfo> windowsUpdatesCollection)
        {
            WindowsUpdatesCollection = windowsUpdatesCollection;
        }

        public IEnumerable<UpdateInfo> WindowsUpdatesCollection { get; }

        public void Dispose()
        {
            // This runs before serviceManagerWrapper.Dispose so the removal still has a live
            // manager to work with.
            serviceManagerWrapper?.RemovesServiceIfNecessary(microsoftUpdateServiceId);

            searcherWrapper?.Dispose();
            serviceManagerWrapper?.Dispose();
        }

        /// <summary>
        /// Example: if update A lists B's UpdateID in SupersededUpdateIDs and both are returned,
        /// only A is reported. supersededUpdates is a deferred query, so Contains enumerates it,
        /// and through it the updates sequence, again for every candidate.
        /// </summary>
        private static IEnumerable<UpdateInfo> GetMissingUpdates(IEnumerable<WUApiLib.IUpdate> updates)
        {
            // Filter out all superseded updates, showing only the newer update that supersedes them
            var supersededUpdates = updates.SelectMany(u => u.SupersededUpdateIDs?.Cast<string>() ?? Enumerable.Empty<string>());
            
            return updates
                .Where(u => !supersededUpdates.Contains(u.Identity.UpdateID))
                .Select(up => new UpdateInfo(UpdateStatus.Missing, GetWindowsUpdateInfo(up)));
        }

        private static IEnumerable<UpdateInfo> GetRebootPendingUpdates(IEnumerable<WUApiLib.IUpdate> updates)
        {
            // No supersedence filtering is done here; each pending update is reported as returned.
            return updates.Select(up => new UpdateInfo(UpdateStatus.RebootPending, GetWindowsUpdateInfo(up)));
        }

        /// <summary>
        /// Keeps history entries whose title contains "KB" (case-sensitive), that succeeded, and
        /// that have no Product category named Microsoft Defender Antivirus. An entry with no
        /// Product category passes, since All over an empty sequence is true. Example: the title
        /// "Security Update (KB123456)" gives Articles ["123456"] with empty Bulletins and
        /// SupersededUpdates, and a missing UpdateIdentity gives an empty UpdateId.
        /// </summary>
        private static IEnumerable<UpdateInfo> GetInstalledUpdates(IEnumerable<WUApiLib.IUpdateHistoryEntry2> updates)
        {
            return updates.Where(u => !string.IsNullOrWhiteSpace(u.Title) &&
                                      u.Title.Contains(KbLabel) &&
                                      u.ResultCode == WUApiLib.OperationResultCode.orcSucceeded &&
                                      u.Categories.Cast<WUApiLib.ICategory>()
                                          .Where(c => c.Type == ProductTypeLabel).Select(c => c.Name).All(c => c != DefenderLabel))
                .Select(u => new
                {
                    u.Title,
                    UpdateIdentity = u.UpdateIdentity?.UpdateID ?? string.Empty
                })
                .Select(u => new WindowsUpdateInfo
                {
                    UpdateId = u.UpdateIdentity,
                    Title = u.Title,
                    Articles = ExtractKbNumbers(u.Title),
                    Bulletins = new List<string>(),
                    SupersededUpdates = new List<string>()
                })
                .Select(wu => new UpdateInfo(UpdateStatus.Installed, wu));
        }

        private static WindowsUpdateInfo GetWindowsUpdateInfo(WUApiLib.IUpdate update)
        {
            // Identity and Title fall back to empty strings. Articles, Bulletins and
            // SupersededUpdates stay null when the COM collection is null, unlike the empty lists
            // built for history entries.
            return new WindowsUpdateInfo
            {
                UpdateId = update.Identity?.UpdateID ?? string.Empty,
                Title = update.Title ?? string.Empty,
                Articles = update.KBArticleIDs?.Cast<string>().ToList(),
                Bulletins = update.SecurityBulletinIDs?.Cast<string>().ToList(),
                SupersededUpdates = update.SupersededUpdateIDs?.Cast<string>().ToList()
            };
        }

        private static void LogCounter(List<UpdateInfo> updates, UpdateStatus updateStatus)
        {
            var c = updates.Count(x => x.UpdateStatus == updateStatus);
            // With three Missing entries this logs "There are 3 Missing updates."; with none it
            // logs the "No Missing updates have been found." form.
            Log.Info(c > 0 ? $"There are {c} {updateStatus} updates." : $"No {updateStatus} updates have been found.");
        }

        private static void LogUpdateCounters(IEnumerable<UpdateInfo> updatesCollection)
        {
            // The collection is materialized once, so the three counters do not each rerun the
            // deferred chain.
            var updates = updatesCollection.ToList();

            LogCounter(updates, UpdateStatus.Missing);
            LogCounter(updates, UpdateStatus.RebootPending);
            LogCounter(updates, UpdateStatus.Installed);
        }

        /// <summary>
        /// Collects the digits after each uppercase "KB", and the HashSet drops repeats, so "KB111
        /// and KB111, KB222" gives 111 and 222. A lowercase "kb" is not matched, and the result
        /// order comes from HashSet enumeration, not from the title.
        /// </summary>
        private static List<string> ExtractKbNumbers(string title)
        {
            const string pattern = @"KB(\d+)";
            var kbNumbersSet = new HashSet<string>();

            var matches = Regex.Matches(title, pattern);
            foreach (Match match in matches)
            {
                kbNumbersSet.Add(match.Groups[1].Value);
            }

            return kbNumbersSet.ToList();
        }
    }
}
