/*
 * Asks the Windows Update Agent for updates that are not installed in one category and for
 * installed updates that need a reboot, and turns both into MissingUpdatesInfo items. The
 * constructor picks the source: a WSUS server when the UseWUServer policy value is "1". Otherwise
 * it uses the Microsoft Update service, registering it when absent, with the Windows Update
 * service as fallback. Missing updates are searched with superseded ones included and then
 * filtered; pending ones are searched without them. On failure the constructor disposes and
 * rethrows; on success the caller must call Dispose.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using JetBrains.Annotations;
using Newtonsoft.Json;
using NLog;
using Radar.SystemCollector.Entities.Windows;
using Radar.SystemCollector.IXRITRA.Entities.Windows;
using Radar.SystemCollector.Utilities.RegistryEntry.Implementation;
using Radar.SystemCollector.Utilities.WuaLib.Implementation;
using IUpdate = WUApiLib.IUpdate;

namespace Radar.SystemCollector.Windows.Rea.Implementation
{
    public sealed class WindowsMissingUpdatesInfoCollector : IDisposable
    {
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();

        private const string MissingUpdatesCriteria = "IsInstalled=0 AND CategoryIDs contains " +
                                                      "'0fa1201d-4330-4fa8-8ae9-b877473b6441'";

        #region Reusable logic updates criteria

        /// <summary>
        /// Installed with reboot required.
        /// </summary>
        private const string PendingUpdatesCriteria = "IsInstalled=1 AND RebootRequired=1";

        #endregion

        /// <summary>
        /// Created only on the non-WSUS path, so it stays null under WSUS. Dispose uses
        /// null-conditional calls to handle that.
        /// </summary>
        private readonly UpdateServiceManagerWrapper serviceManagerWrapper;
        private readonly UpdateSearcherWrapper searcherWrapper;

        private readonly Guid microsoftUpdateServiceId = new Guid("7971F918-A847-4430-9279-4A52D1EFE18D");
        private readonly Guid windowsUpdateServiceId = new Guid("9482F4B4-E343-43B6-B170-9A65BC822C77");

        [JsonConstructor]
        private WindowsMissingUpdatesInfoCollector(IEnumerable<MissingUpdatesInfo> windowsMissingUpdatesCollection)
        {
            WindowsMissingUpdatesCollection = windowsMissingUpdatesCollection;
        }

        [NotNull]
        public IEnumerable<MissingUpdatesInfo> WindowsMissingUpdatesCollection { get; }

        /// <summary>
        /// isAdminRun is passed on to AddService when the Microsoft Update service has to be
        /// registered.
        /// </summary>
        public WindowsMissingUpdatesInfoCollector(CancellationToken token, bool isAdminRun = true)
        {
            var usingWsus = RegistryUtilities.GetValueFromRegistry(@"Software\Policies\Microsoft\Windows\WindowsUpdate\AU", 
                    "UseWUServer") == "1";
            Log.Info($"Missing updates collection using {(usingWsus ? "Windows Server Update Services (WSUS)" : "Windows Update Server")} started...");
            searcherWrapper = new UpdateSearcherWrapper();
            try
            {
                token.ThrowIfCancellationRequested();
                searcherWrapper.Searcher.Online = true;
                if (usingWsus)
                {
                    searcherWrapper.Searcher.ServerSelection = WUApiLib.ServerSelection.ssManagedServer;
                }
                else
                {
                    searcherWrapper.Searcher.ServerSelection = WUApiLib.ServerSelection.ssOthers;
                    // Stays Unknown when the service manager is unavailable. That leads to the
                    // Windows Update fallback unless IsServiceAddedTemporarily is set.
                    var microsoftUpdateServiceStatus = UpdateServiceStatus.Unknown;
                    serviceManagerWrapper = new UpdateServiceManagerWrapper();
                    if(serviceManagerWrapper.IsServiceManagerAvailable)
                    {
                        microsoftUpdateServiceStatus = serviceManagerWrapper.GetServiceStatus(microsoftUpdateServiceId);
                        if(microsoftUpdateServiceStatus == UpdateServiceStatus.Absent)
                        {
                            serviceManagerWrapper.AddService(microsoftUpdateServiceId, isAdminRun);
                        }
                    }
                    // Either condition selects the Microsoft Update service ID; otherwise the
                    // Windows Update ID is used.
                    if (serviceManagerWrapper.IsServiceAddedTemporarily || 
                        microsoftUpdateServiceStatus == UpdateServiceStatus.Present)
                    {
                        searcherWrapper.Searcher.ServiceID = microsoftUpdateServiceId.ToString();
                        Log.Info("Microsoft Update service (including other Microsoft products) in use.");
                    }
                    else
                    {
                        searcherWrapper.Searcher.ServiceID = windowsUpdateServiceId.ToString();
                        Log.Info("Windows Update service (only Windows updates) in use.");
                    }
                }
                token.ThrowIfCancellationRequested();
                // Superseded updates are included so that GetMissingUpdates can see the
                // supersedence links between results and drop the older updates.
                searcherWrapper.Searcher.IncludePotentiallySupersededUpdates = true;

                WindowsMissingUpdatesCollection =
                    GetMissingUpdates(searcherWrapper.GetSelectedUpdates(MissingUpdatesCriteria));
                token.ThrowIfCancellationRequested();

                // Turned off for the reboot-pending search, whose results are all kept without
                // filtering.
                searcherWrapper.Searcher.IncludePotentiallySupersededUpdates = false;
                // The mapping and the concatenation are deferred LINQ. The Count below runs them,
                // and any later enumeration of the property runs them again.
                WindowsMissingUpdatesCollection =
                    WindowsMissingUpdatesCollection.Concat(
                    GetRebootPendingUpdates(
                    searcherWrapper.GetSelectedUpdates(PendingUpdatesCriteria)));
                var countOfMissingUpdatesFound = WindowsMissingUpdatesCollection.Count();
                Log.Info(
                    countOfMissingUpdatesFound > 0
                        ? $"There are {countOfMissingUpdatesFound} missing updates."
                        : "No missing updates have been found.");
                Log.Info($"Missing updates collection using {(usingWsus ? "Windows Server Update Services (WSUS)" : "Windows Update Server")} ended.");
            }
            catch
            {
                // A failure releases the wrappers and removes a service added temporarily above.
                Dispose();
                throw;
            }
        }

        /// <summary>
        /// Drops any update whose ID appears in another result's SupersededUpdateIDs. For example,
        /// if A lists B's ID and both were returned, only A is reported. The superseded sequence is
        /// deferred, so Contains walks it again for every update.
        /// </summary>
        private static IEnumerable<MissingUpdatesInfo> GetMissingUpdates(IEnumerable<IUpdate> updates)
        {
            IEnumerable<string> supersededUpdates = updates.SelectMany(u => u.SupersededUpdateIDs?.Cast<string>() ?? Enumerable.Empty<string>());
            return updates.Where(u => !supersededUpdates.Contains(u.Identity.UpdateID)).Select(up =>
                new MissingUpdatesInfo(
                    UpdateStatus.Missing,
                    GetWindowsUpdateInfo(up)));
        }

        private static IEnumerable<MissingUpdatesInfo> GetRebootPendingUpdates(IEnumerable<IUpdate> updates)
        {
            return updates.Select(up =>
                new MissingUpdatesInfo(
                    UpdateStatus.RebootPending,
                    GetWindowsUpdateInfo(up)));
        }

        /// <summary>
        /// A missing ID or title becomes an empty string, while a missing article, bulletin or
        /// superseded list stays null.
        /// </summary>
        private static WindowsUpdateInfo GetWindowsUpdateInfo(IUpdate update)
        {
            return new WindowsUpdateInfo
            {
                UpdateId = update.Identity?.UpdateID ?? string.Empty,
                Title = update.Title ?? string.Empty,
                Articles = update.KBArticleIDs?.Cast<string>().ToList(),
                Bulletins = update.SecurityBulletinIDs?.Cast<string>().ToList(),
                SupersededUpdates = update.SupersededUpdateIDs?.Cast<string>().ToList()
            };
        }

        /// <summary>
        /// Removes the temporarily added service first, while the service manager still exists,
        /// then releases both wrappers. A null wrapper is skipped.
        /// </summary>
        public void Dispose()
        {
            serviceManagerWrapper?.RemovesServiceIfNecessary(microsoftUpdateServiceId);
            searcherWrapper?.Dispose();
            serviceManagerWrapper?.Dispose();
        }
    }
}
