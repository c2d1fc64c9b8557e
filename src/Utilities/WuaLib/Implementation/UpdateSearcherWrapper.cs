namespace Radar.SystemCollector.Utilities.WuaLib.Implementation
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.InteropServices;
    using NLog;
    using Radar.SystemCollector.CustomExceptions;
    using WUApiLib;

    /// <summary>
    /// Provides searching capabilities holding update collection together with search result code.
    /// </summary>
    public sealed class UpdateSearcherWrapper : IDisposable
    {
        /// <summary>
        /// Update session.
        /// </summary>
        private IUpdateSession session;

        /// <summary>
        /// Initializes a new instance of the <see cref="UpdateSearcherWrapper"/> class.
        /// </summary>
        public UpdateSearcherWrapper()
        {
            try
            {
                // The session must stay alive as long as the searcher exists, so both are kept and
                // released together in Dispose.
                session = (IUpdateSession)Activator.CreateInstance(Type.GetTypeFromProgID("Microsoft.Update.Session"));
                Searcher = session.CreateUpdateSearcher();
            }
            catch (Exception ex)
            {
                // Permission problems get an extra log line, but every failure is rethrown as the
                // same exception type, wrapping the original.
                if (ex is MethodAccessException || ex is MemberAccessException)
                {
                    Log.Error("Not enough permissions to access Windows update object sucessfully.");
                }

                Log.Error("Unable to create Windows updates searcher.");

                throw new MissingUpdatesInfoCollectorException("Unable to create Windows updates searcher.", ex);
            }
        }

        /// <summary>
        /// Gets an instance of <see cref="IUpdateSearcher" /> class.
        /// </summary>
        public IUpdateSearcher Searcher { get; private set; }

        /// <summary>
        /// Searches through update history.
        /// </summary>
        /// <param name="criteria">
        /// Desired search criteria.
        /// </param>
        /// <returns>
        /// <see cref="IEnumerable{IUpdate}"/> containing all found <see cref="IUpdate"/>.
        /// </returns>
        public IEnumerable<IUpdate> GetSelectedUpdates(string criteria)
        {
            try
            {
                // Each step uses a null check, so a missing searcher or an empty result gives an
                // empty sequence instead of null. The Cast is lazy.
                return this.Searcher?.Search(criteria)?.Updates?.Cast<IUpdate>() ?? Enumerable.Empty<IUpdate>();
            }
            catch (Exception ex)
            {
                Log.Error($"Cannot search missing updates using criteria: {criteria}. If this message continues to occur please, verify your network connection and whether Windows Update service works properly.");
                throw new MissingUpdatesInfoCollectorException("Missing updates searching has failed.", ex);
            }
        }

        /// <summary>
        /// Gets latest update event from history.
        /// </summary>
        /// <returns>Result as <see cref="IUpdateHistoryEntry" />.</returns>
        public IUpdateHistoryEntry GetLatestEntryFromHistory()
        {
            if (Searcher == null)
            {
                return null;
            }

            IUpdateHistoryEntryCollection collection;
            try
            {
                // Queried first so that an empty history returns null without calling
                // QueryHistory.
                if (Searcher.GetTotalHistoryCount() < 1)
                {
                    Log.Info("Windows update events history is empty.");
                    return null;
                }

                // Asks for one entry starting at index 0; that entry is the one returned as the
                // latest.
                collection = Searcher.QueryHistory(0, 1);
            }
            catch (Exception ex)
            {
                // Unlike searching, history errors are swallowed, so callers only see null.
                Log.Error(ex, "Cannot get latest entry from Windows updates history.");
                return null;
            }

            if (collection == null)
            {
                return null;
            }

            return collection.Cast<IUpdateHistoryEntry>().FirstOrDefault();
        }

        /// <summary>
        /// Releases all resources used by this <see cref="UpdateSearcherWrapper"/> instance.
        /// </summary>
        public void Dispose()
        {
            // The searcher is released before the session that created it; each field is set to
            // null so repeated Dispose calls are harmless.
            if (Searcher != null)
            {
                Marshal.FinalReleaseComObject(Searcher);
                Searcher = null;
            }

            if (session != null)
            {
                Marshal.FinalReleaseComObject(session);
                session = null;
            }
        }

        /// <summary>
        /// The logger.
        /// </summary>
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();
    }
}
