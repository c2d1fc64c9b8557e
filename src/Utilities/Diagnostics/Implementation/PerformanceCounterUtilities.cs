namespace Radar.SystemCollector.Utilities.Diagnostics.Implementation
{
    using System;
    using System.Diagnostics;
    using NLog;

    /// <summary>
    /// <see cref="PerformanceCounter"/> helper class.
    /// </summary>
    public static class PerformanceCounterUtilities
    {
        /// <summary>
        /// Returns "System Up Time" performance counter.
        /// </summary>
        /// <returns>System up time. <see cref="TimeSpan.MaxValue"/> when the counter cannot be read due to insufficient privileges.</returns>
        public static TimeSpan GetSystemUpTime()
        {
            using (var performance = new PerformanceCounter("System", "System Up Time"))
            {
                try
                {
                    // The first read only primes the counter; its result is discarded, and the
                    // real value comes from the second read.
                    performance.NextValue();
                }
                catch (UnauthorizedAccessException)
                {
                    Logger.Warn("Not enough privileges to read system up time counter.");
                    // MaxValue is a sentinel meaning "unknown"; callers must check for it before
                    // doing arithmetic.
                    return TimeSpan.MaxValue;
                }

                // The counter reports seconds, for example 7200 gives 120 minute(s) in the log.
                var uptime = TimeSpan.FromSeconds(performance.NextValue());
                Logger.Info($"Operating System up time collected is: {uptime.TotalMinutes:####0} minute(s).");
                return uptime;
            }
        }

        /// <summary>
        /// The logger.
        /// </summary>
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
    }
}
