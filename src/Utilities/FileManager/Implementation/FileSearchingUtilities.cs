using Humanizer;
using NLog;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Radar.SystemCollector.Utilities.FileManager.Implementation
{
    /// <summary>
    /// Static Class. It is used for discovering files based on its name and file content.
    /// </summary>
    internal static class FileSearchingUtilities
    {
        /// <summary>
        /// This field determines if searching should be parallel and using recursion.
        /// </summary>
        /// <remarks>
        ///   If it is false, the searching is implemented using a stack.
        /// </remarks>
        private static readonly bool IsParallelAndRecursionUsed = false;

        /// <summary>
        /// Logger instance.
        /// </summary>
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Provides an enumerator, which iterates over all files for all available fixed local disks.
        /// </summary>
        /// <param name="token">Cancellation token instance for searching operations.</param>
        /// <returns>An enumerator, which returns all files for all available fixed local disks.</returns>
        /// <exception cref="OperationCanceledException">Operation cancelled due to timeout</exception>
        internal static IEnumerable<string> GetAllFiles(CancellationToken token)
        {
            // The drive list is materialized once so the logged set matches the searched set; each
            // drive's tree is then walked lazily as the caller enumerates.
            List<DriveInfo> allLocalFixedDisks = EnumerateAvailableFixedDisks().ToList();
            Logger.Info($"Disk(s) to be searched: {string.Join(", ", allLocalFixedDisks.Select(f => f.Name))}.");
            // With the flag false, every drive goes through the stack walk; the parallel path is
            // never chosen.
            return allLocalFixedDisks.SelectMany(drive => IsParallelAndRecursionUsed ? GetFilesUsingRecursion(drive.RootDirectory.FullName, token) : GetFiles(drive.RootDirectory.FullName, token));
        }

        /// <summary>
        /// Determines if a certain file's content have a text inside.
        /// </summary>
        /// <param name="file">Absolute File path (including file name).</param>
        /// <param name="text">Text to be searched (in a file's content). Case-Sensitive.</param>
        /// <param name="token">Cancellation token instance.</param>
        /// <returns>True if file content have the text that is searched and false otherwise.</returns>
        /// <exception cref="OperationCanceledException">Operation cancelled due to timeout</exception>
        internal static bool IsTextInFileContent(string file, string text, CancellationToken token)
        {
            // Null stays the marker for an unreadable file, so the method returns false instead of
            // throwing.
            IEnumerable<string> fileLines = null;

            try
            {
                // ReadLines opens the file lazily, so errors raised while reading lines later are
                // not caught by this block.
                fileLines = File.ReadLines(file, Encoding.UTF8);
            }
            catch (Exception ex)
            {
                // Any open failure is logged and swallowed; the file then counts as not containing
                // the text.
                Logger.Warn(ex, $"Cannot read the content of {file}.");
            }

            // Check before/after executing parallel LINQ statement.
            token.ThrowIfCancellationRequested();

            // The match is ordinal and case-sensitive, and it is tested line by line, so text that
            // spans a line break never matches.
            return fileLines != null && fileLines.AsParallel().Any(line => line.Contains(text));
        }

        /// <summary>
        /// Enumerates all files using parallel processing for searching nested directories.
        /// </summary>
        /// <param name="path">Absolute directory path.</param>
        /// <param name="token">Cancellation token instance for searching operations.</param>
        /// <returns>An iterator, which iterates over all files.</returns>
        /// <exception cref="OperationCanceledException">Operation cancelled due to timeout</exception>
        private static IEnumerable<string> GetFilesUsingRecursion(string path, CancellationToken token)
        {
            // Cancellation is checked between every step so a long walk stops promptly once the
            // token fires.
            token.ThrowIfCancellationRequested();

            IEnumerable<string> files = EnumerateFiles(path);

            token.ThrowIfCancellationRequested();

            foreach (string file in files)
            {
                token.ThrowIfCancellationRequested();

                yield return file;
            }

            token.ThrowIfCancellationRequested();

            IEnumerable<string> subDirs = EnumerateDirectories(path);

            token.ThrowIfCancellationRequested();

            // Every subdirectory's files are gathered here before any is yielded, so the caller
            // waits for the whole parallel pass.
            using (BlockingCollection<string> selectedFiles = new BlockingCollection<string>())
            {
                // Each subdirectory is walked with the stack method; recursion happens only at
                // this top level.
                Parallel.ForEach(subDirs, new ParallelOptions() { CancellationToken = token }, subDir =>
                {
                    foreach (string item in GetFiles(subDir, token))
                    {
                        token.ThrowIfCancellationRequested();

                        selectedFiles.Add(item, token);
                    }
                });

                // Enumerating a BlockingCollection that is never marked complete-for-adding does
                // not end by itself after the last item.
                foreach (string file in selectedFiles)
                {
                    token.ThrowIfCancellationRequested();

                    yield return file;
                }
            }
        }

        /// <summary>
        /// Enumerates all files using a stack (without recursion).
        /// </summary>
        /// <param name="path">Absolute directory path.</param>
        /// <param name="token">Cancellation token instance for searching operations.</param>
        /// <returns>An iterator, which iterates over all files in the stack.</returns>
        /// <exception cref="OperationCanceledException">Operation cancelled due to timeout</exception>
        private static IEnumerable<string> GetFiles(string path, CancellationToken token)
        {
            // The initial capacity is only a starting size; the stack grows as needed.
            Stack<string> dirsToSearch = new Stack<string>(20);

            token.ThrowIfCancellationRequested();

            dirsToSearch.Push(path);

            // Because of the LIFO order, the most recently found directory is searched next,
            // giving a depth-first walk.
            while (dirsToSearch.Count > 0)
            {
                string currentDir = dirsToSearch.Pop();

                token.ThrowIfCancellationRequested();

                // A directory that cannot be read yields no files, and the walk goes on with the
                // rest of the stack.
                IEnumerable<string> files = EnumerateFiles(currentDir);

                foreach (string file in files)
                {
                    token.ThrowIfCancellationRequested();

                    yield return file;
                }

                token.ThrowIfCancellationRequested();

                // Subdirectories are pushed only after this directory's files are yielded, so the
                // files of one directory always come out together.
                IEnumerable<string> directories = EnumerateDirectories(currentDir);

                foreach (string directory in directories)
                {
                    token.ThrowIfCancellationRequested();

                    dirsToSearch.Push(directory);
                }
            }
        }

        /// <summary>
        /// Enumerates all available fixed local disks.
        /// </summary>
        /// <returns>An iterator, which iterates over all available fixed local disks.</returns>
        private static IEnumerable<DriveInfo> EnumerateAvailableFixedDisks()
        {
            // Drives that are not ready are skipped so that reading their properties does not
            // throw.
            return DriveInfo.GetDrives().Where(drive => drive.IsReady && drive.DriveType == DriveType.Fixed);
        }

        /// <summary>
        /// Enumerates all file system entries in a provided directory.
        /// </summary>
        /// <param name="path">Absolute directory path.</param>
        /// <returns>An iterator, which iterates over all files in a provided path.</returns>
        private static IEnumerable<string> EnumerateFiles(string path)
        {
            IEnumerable<string> files = Enumerable.Empty<string>();

            try
            {
                // Directory.EnumerateFiles is lazy, so some access errors may appear only during
                // iteration, outside these catch blocks.
                files = Directory.EnumerateFiles(path);
            }
            catch (UnauthorizedAccessException ex)
            {
                Logger.Debug($"Cannot enumerate files due to permission issues: {ex.Message}.");
            }
            catch (DirectoryNotFoundException ex)
            {
                Logger.Debug($"Cannot enumerate files due to not found directory issue: {ex.Message}.");
            }
            catch (IOException ex)
            {
                Logger.Debug($"Cannot enumerate files for {path} location: {ex.Message}.");
            }

            // Returns an empty sequence when the directory cannot be read, so callers never get
            // null.
            return files;
        }

        /// <summary>
        /// Enumerates all directories in a provided directory.
        /// </summary>
        /// <param name="path">Absolute directory path.</param>
        /// <returns>An iterator, which iterates over all directories in a provided path.</returns>
        private static IEnumerable<string> EnumerateDirectories(string path)
        {
            try
            {
                // Only access, missing-directory and I/O errors are swallowed; any other exception
                // reaches the caller.
                return Directory.EnumerateDirectories(path);
            }
            catch (UnauthorizedAccessException ex)
            {
                Logger.Debug($"Cannot enumerate directories due to permission issues: {ex.Message}.");
            }
            catch (DirectoryNotFoundException ex)
            {
                Logger.Debug(ex, $"Cannot enumerate directories due to not found directory issue: {ex.Message}.");
            }
            catch (IOException ex)
            {
                Logger.Debug($"Cannot enumerate directories for {path} location: {ex.Message}.");
            }

            return Enumerable.Empty<string>();
        }
    }
}
