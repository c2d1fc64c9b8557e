using System;
using System.Text.RegularExpressions;

namespace Radar.SystemCollector.Utilities.FileManager.Implementation
{
    /// <summary>
    /// Sealed Class (that cannot be inherited).
    /// It is used for searching patterns for discovering files. 
    /// </summary>
    internal sealed class SearchPatterns
    {
        /// <summary>
        /// .ctor for initializing instance of <see cref="SearchPatterns"/>.
        /// </summary>
        /// <param name="fileName">File name regex pattern.</param>
        /// <param name="skipExtensionExtraction">
        ///   Determines if file extension extraction process from a file name is skipped.
        ///   True if it should be skipped or false if it should not.
        /// </param>
        /// <param name="fileContent">Text to be searched in a file's content. Case-Sensitive.</param>
        /// <exception cref="ArgumentException">File name regex pattern is invalid</exception>
        /// <exception cref="ArgumentNullException"><paramref name="fileName"/> is <see langword="null" />.</exception>
        public SearchPatterns(string fileName, bool skipExtensionExtraction = false, string fileContent = null)
        {
            // This strategy is used in order to determine search pattern, which is the fastest.
            // This directly impacts performance of processing.
            FileNameRegex = new Regex(fileName, Options, RegexTimeout);

            // Pass true when the pattern has no literal extension worth extracting.
            if (skipExtensionExtraction)
            {
                FileExtension = string.Empty;
            }
            else
            {
                // Looks for an escaped dot in the regex text, which is taken to mark the start of
                // the extension.
                int pos = fileName.LastIndexOf(@"\.", StringComparison.Ordinal) + 1;

                int lastCharPos = fileName.Length - 1;

                // At least three characters must follow the escaped dot, and a trailing anchor is
                // trimmed. Example: "web\.config$" gives "config"; "a\.cs" is too short and gives
                // an empty string.
                FileExtension = (pos > 0) && (pos < lastCharPos - 2) ?
                    fileName.Substring(pos + 1).Trim('$') :
                    string.Empty;
            }

            FileContent = fileContent;
        }

        /// <summary>
        /// Regex timeout
        /// </summary>
        private static readonly TimeSpan RegexTimeout = TimeSpan.FromSeconds(10);

        /// <summary>
        /// Compiled regexes cost more to build but match faster across the many file names checked.
        /// </summary>
        private const RegexOptions Options = RegexOptions.Compiled;

        /// <summary>
        /// File Name Regular Expression.
        /// </summary>
        /// <remarks>It is internal and not public (currently applicable only for unit tests).</remarks>
        internal Regex FileNameRegex
        {
            get; 
            private set;
        }

        /// <summary>
        /// File Extension.
        /// </summary>
        /// <remarks>It is internal and not public (currently applicable only for unit tests).</remarks>
        internal string FileExtension
        {
            get;
            private set;
        }

        /// <summary>
        /// File Content.
        /// </summary>
        /// <remarks>It is internal and not public (currently applicable only for unit tests).</remarks>
        internal string FileContent
        {
            get;
            private set;
        }
    }
}
