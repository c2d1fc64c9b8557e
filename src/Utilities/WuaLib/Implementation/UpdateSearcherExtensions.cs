/*
 * Wraps Windows Update Agent searcher calls so callers get an empty sequence or null instead of
 * null references; update searches log and rethrow failures, while the history lookup logs and
 * swallows them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NLog;
using WUApiLib;

namespace Radar.SystemCollector.Utilities.WuaLib.Implementation
{
    public static class UpdateSearcherExtensions
    {
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();

        public static IEnumerable<IUpdate> GetSelectedUpdates(this IUpdateSearcher updateSearcher, string criteria)
        {
            try
            {
                // A null searcher, result or update collection yields an empty sequence; the
                // Search call runs here, so its exceptions reach the catch below.
                return updateSearcher?.Search(criteria)?.Updates?.Cast<IUpdate>() ?? Enumerable.Empty<IUpdate>();
            }
            catch (Exception)
            {
                Log.Error($"Cannot search Windows updates using criteria: {criteria}. If this message continues to occur " +
                          $"please, verify your network connection and whether Windows Update service works properly.");
                throw;
            }
        }

        public static IUpdateHistoryEntry GetLatestEntryFromHistory(this IUpdateSearcher updateSearcher)
        {
            if (updateSearcher is null)
                return null;

            IUpdateHistoryEntryCollection entries;
            try
            {
                // An empty history returns null before QueryHistory is asked for anything.
                if (updateSearcher.GetTotalHistoryCount() < 1)
                {
                    Log.Info($"Windows update events history is empty.");
                    return null;
                }

                // Requests one entry starting at index 0, which this method returns as the latest.
                entries = updateSearcher.QueryHistory(0, 1);
            }
            catch (Exception e)
            {
                Log.Error(e, "Cannot get latest entry from Windows updates history.");
                return null;
            }

            return entries?.Cast<IUpdateHistoryEntry>().FirstOrDefault();
        }
    }
}
