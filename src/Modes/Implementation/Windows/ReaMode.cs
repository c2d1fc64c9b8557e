/*
 * Runs one Windows data collection under a time limit and logs how it ends. It rejects Linux,
 * waits until the machine has been up for at least three minutes, and then builds a
 * WindowsReaDataCollector on a worker thread with a token that cancels after the timeout. Success
 * is logged in the finally block only when neither catch ran; failures are logged and rethrown to
 * the caller.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using NLog;
using Radar.SystemCollector.Modes;
using Radar.SystemCollector.IXRITRA.Entities;
using Radar.SystemCollector.Utilities.Diagnostics.Implementation;
using Radar.SystemCollector.Windows.Rea.Implementation;

namespace Radar.SystemCollector.Modes.Implementation.Windows
{
    public sealed class ReaMode : IMode
    {
        /// <summary>
        /// Minimum uptime in minutes; a machine started more recently is given until this mark
        /// before collection begins.
        /// </summary>
        private const int MaxTooShortUpTimeInMinutes = 3;

        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        public AuthModeType ModeType => AuthModeType.Rea;

        public async Task<WindowsReaDataCollector> Execute(double timeoutInMinutes = 180)
        {
            Logger.Info(
                $"JalviBex Radar System Collector version {FileVersionInfoUtilities.GetProductVersion()} execution started.");

            // The platform is checked before any timer starts or collection work begins.
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Linux))
            {
                Logger.Error("JalviBex Radar System Collector current mode is allowed on Windows platforms only.");
                throw new PlatformNotSupportedException("Cannot run Windows data collection on Linux platform.");
            }

            var successfulCollection = true;

            TimeSpan machineCurrentUpTime = PerformanceCounterUtilities.GetSystemUpTime();
            TimeSpan machineTooShortUpTime = TimeSpan.FromMinutes(MaxTooShortUpTimeInMinutes);

            using CancellationTokenSource cts =
                new CancellationTokenSource(TimeSpan.FromMinutes(timeoutInMinutes));

            Task<WindowsReaDataCollector> collectorTask = null;
            if (machineCurrentUpTime < machineTooShortUpTime)
            {
                // Waits out the rest of the minimum, so an uptime of 1 minute 20 seconds gives a
                // delay of 1 minute 40 seconds.
                TimeSpan timeDelay = machineTooShortUpTime - machineCurrentUpTime;
                Logger.Info(
                    $"JalviBex Radar System Collector execution is about to delay by {timeDelay.Minutes:0} minute(s) and {timeDelay.Seconds:#0} seconds.");

                // The delay runs outside the try block and shares the timeout token, so it counts
                // against the timeout, and a cancellation here propagates without the timeout
                // message or the finally block.
                await Task.Delay(timeDelay, cts.Token);
            }

            try
            {
                // The same token goes to Task.Run, which skips starting if it is already
                // cancelled, and to the collector constructor.
                collectorTask = Task.Run(() => new WindowsReaDataCollector(cts.Token), cts.Token);

                return await collectorTask.ConfigureAwait(false);
            }
            catch (OperationCanceledException)
            {
                // A timeout is logged separately from other failures. Both catches clear the flag
                // so the finally block skips the success message.
                successfulCollection = false;

                Logger.Error(
                    $"JalviBex Radar System Collector execution has not finished successfully within timeout of {timeoutInMinutes:##0.####} minutes.");

                throw;
            }
            catch (Exception exception)
            {
                successfulCollection = false;

                Logger.Error(exception, "JalviBex Radar System Collector execution has failed.");

                throw;
            }
            finally
            {
                if (successfulCollection)
                {
                    Logger.Info("JalviBex Radar System Collector execution ended successfully.");
                }

                // After the await the task has completed, been cancelled or faulted, as
                // Task.Dispose requires; the null check covers Task.Run throwing before
                // assignment.
                collectorTask?.Dispose();
            }
        }
    }
}
