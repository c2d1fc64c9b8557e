namespace Radar.SystemCollector.Utilities.Sanitization.Implementation
{
    using System;

    /// <summary>
    /// Defines the string extensions.
    /// </summary>
    public static class StringExtensions
    {
        /// <summary>
        /// The registry explicit string terminator.
        /// </summary>
        private const char ExplicitNullStringTerminator = '\0';

        /// <summary>
        /// Sanitizes and trims the specified input.
        /// </summary>
        /// <param name="input">
        /// The input.
        /// </param>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// Thrown when the <paramref name="input"/> is <c>null</c>.
        /// </exception>
        public static string TrimExtended(this string input)
        {
            // Registry strings can carry a terminator and trailing data; everything from the first
            // '\0' is dropped before trimming, so "abc \0xyz" becomes "abc".
            int idx = input.IndexOf(ExplicitNullStringTerminator);
            if (idx != -1)
            {
                return input.Substring(0, idx).Trim();
            }

            return input.Trim();
        }
    }
}
