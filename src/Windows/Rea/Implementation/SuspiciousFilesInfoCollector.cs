/*
 * Finds files whose names match a fixed set of search patterns and keeps their paths, optionally
 * also requiring given text inside each file. The public constructor computes a time budget from
 * the collection start time and the global timeout, capped at 30 minutes, and links it with the
 * caller's token. It then builds the file list once, sorts it into buckets by extension and
 * filters the matching bucket for each pattern. A timeout only logs a warning and leaves
 * SuspiciousFileCollection null, while caller cancellation is rethrown. The private constructor
 * lets Json.NET rebuild the object from a stored list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Newtonsoft.Json;
using NLog;
using Radar.SystemCollector.Utilities.FileManager.Implementation;
using Radar.SystemCollector.Utilities.TargetedFiles.Implementation;

namespace Radar.SystemCollector.Windows.Rea.Implementation
{
    public sealed class SuspiciousFilesInfoCollector
    {
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Upper bound on the budget, however much global time remains.
        /// </summary>
        private const int MaxTimeoutInMinutes = 30;

        public SuspiciousFilesInfoCollector(DateTime collectionStartDateTime, TimeSpan globalTimeout, CancellationToken token)
        {
            // Example: a 60-minute global timeout with collection started 45 minutes ago gives 15
            // minutes. If it started 10 minutes ago, the 50 minutes left are capped to 30. Once
            // the global time is spent, the budget is negative.
            var timeout = GetTimeout(collectionStartDateTime, globalTimeout);
            Log.Info($"Targeted file locations collection using timeout of {timeout.TotalMinutes:##0.####} minutes started...");

            var searchPatterns = new List<SearchPatterns>
            {
                new SearchPatterns(TargetedFilesUtilities.Log4JFileNamesPattern),
                new SearchPatterns(TargetedFilesUtilities.Spring4ShellFileNamesPattern),
                new SearchPatterns(TargetedFilesUtilities.ApacheCommonsTextPattern)
            };

            var files = new List<string>();

            using (var cts = CancellationTokenSource.CreateLinkedTokenSource(token))
            {
                // A budget already spent cancels at once.
                cts.CancelAfter(timeout < TimeSpan.Zero ? TimeSpan.Zero : timeout);
                try
                {
                    // Distinct is needed because ToDictionary in GetFilesByExtensions throws on a
                    // duplicate key when two patterns share an extension.
                    var extensionsToLookFor = searchPatterns.Select(sp => sp.FileExtension).Distinct().ToList();
                    // The file list is built once, and enumeration stops with
                    // OperationCanceledException when the timeout fires or the caller cancels.
                    var allFiles = FileSearchingUtilities.GetAllFiles(cts.Token).ToList();

                    Log.Info("Base list of files has been loaded sucessfully, searching is about to start.");

                    var filesByExtensions = GetFilesByExtensions(
                        allFiles,
                        extensionsToLookFor,
                        cts.Token);

                    foreach (var sp in searchPatterns)
                    {
                        if (TryGetFilteredFiles(sp, filesByExtensions, cts.Token, out var foundFiles))
                        {
                            files.AddRange(foundFiles);
                        }
                    }
                }
                catch (OperationCanceledException) when (!token.IsCancellationRequested)
                {
                    // Reached only when the local timeout fired, because the filter lets caller
                    // cancellation propagate. Returning here skips the assignment, so
                    // SuspiciousFileCollection stays null.
                    Log.Warn("Targeted file location collection has not finished successfully within the timeout set, hence vulnerabilites detection could be incomplete.");
                    return;
                }
            }

            // The caller's token is linked to the local timeout source, so its cancellation
            // stops the search; this last check discards the results of one that came too late.
            token.ThrowIfCancellationRequested();

            Log.Info($"There are {files.Count} targeted locations found.");
            SuspiciousFileCollection = files.AsEnumerable();

            Log.Info("Targeted file locations collection ended.");
        }

        /// <summary>
        /// Json.NET calls this private constructor during deserialization and matches the parameter
        /// to the property by name.
        /// </summary>
        [JsonConstructor]
        private SuspiciousFilesInfoCollector(IEnumerable<string> suspiciousFileCollection)
        {
            SuspiciousFileCollection = suspiciousFileCollection;
        }

        public IEnumerable<string> SuspiciousFileCollection { get; }

        public static TimeSpan GetTimeout(DateTime collectionStartDateTime, TimeSpan globalTimeout)
        {
            // Elapsed time is measured against UtcNow, so collectionStartDateTime must be in UTC
            // for the difference to be right.
            var timeout = globalTimeout - (DateTime.UtcNow - collectionStartDateTime);

            return timeout > TimeSpan.FromMinutes(MaxTimeoutInMinutes) ? TimeSpan.FromMinutes(MaxTimeoutInMinutes): timeout;
        }

        private static Dictionary<string, List<string>> GetFilesByExtensions(
            List<string> files,
            List<string> extensions,
            CancellationToken token)
        {
            var dict = extensions.ToDictionary(ext => ext, _ => new List<string>());
            // The empty-string key collects files that match no listed extension. It is added only
            // when missing, because Add throws on an existing key.
            if (!dict.ContainsKey(string.Empty))
            {
                dict.Add(string.Empty, new List<string>());
            }

            foreach (var file in files)
            {
                var matched = false;
                token.ThrowIfCancellationRequested();

                foreach (var extension in extensions)
                {
                    // EndsWith with an empty string is true for every file, so skipping it keeps
                    // that bucket from taking files before the real extensions are tried.
                    if (extension == string.Empty) continue;

                    if (file.EndsWith(extension, StringComparison.OrdinalIgnoreCase))
                    {
                        dict[extension].Add(file);
                        matched = true;
                        // The first matching extension in list order wins, so each file lands in
                        // exactly one bucket.
                        break;
                    }
                }

                if (!matched)
                {
                    dict[string.Empty].Add(file);
                }
            }

            return dict;
        }

        private static bool TryGetFilteredFiles(
            SearchPatterns searchPatterns,
            IReadOnlyDictionary<string, List<string>> filesByExtensions,
            CancellationToken token,
            out List<string> foundFiles)
        {
            // With no content requirement, a name match alone is enough.
            if (searchPatterns.FileContent == null)
            {
                // The indexer cannot miss, because every pattern's FileExtension became a key in
                // GetFilesByExtensions.
                foundFiles = filesByExtensions[searchPatterns.FileExtension].Where(f => searchPatterns.FileNameRegex.IsMatch(f)).ToList();
            }
            else
            {
                // The && short-circuits, so file content is read only for files whose names
                // already match, and that read can also observe cancellation.
                foundFiles = filesByExtensions[searchPatterns.FileExtension].Where(f => searchPatterns.FileNameRegex.IsMatch(f) &&
                FileSearchingUtilities.IsTextInFileContent(f, searchPatterns.FileContent, token)).ToList();
            }

            return foundFiles.Count > 0;
        }
        private const string Log4JFileNamesPattern = @"log4j.*\.jar$";
        private const string Spring4ShellFileNamesPattern = @"spring-beans.*\.jar$";
        private const string ApacheCommonsTextPattern = @"commons-text.*\.jar$";
    }
}
