using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;

namespace Radar.SystemCollector.Utilities.Diagnostics.Implementation
{
    /// <summary>
    /// Static Class. It is used for listing processes or processing one.
    /// </summary>
    public static class ProcessUtilities
    {
        #region Private Constants

        private static readonly TimeSpan ProcessTimeout = TimeSpan.FromSeconds(10);

        #endregion Private Constants

        #region Public Functions 

        /// <summary>
        /// Lists all active processes in current machine.
        /// </summary>
        /// <returns>All active processes in current machine.</returns>
        public static List<Process> ListAllProcesses()
        {
            return Process.GetProcesses().ToList();
        }

        #endregion Public Functions 

        #region Internal Functions

        /// <summary>
        /// Tries to receive String Output of an invoked process.
        /// </summary>
        /// <param name="fileName">File name of the process to be started.</param>
        /// <param name="arguments">Arguments of the process to be started.</param>
        /// <param name="output">Output, which is returned in case the invoked process completes and exits with 0 code.</param>
        /// <returns>True if the invoked process exits with 0 code and false otherwise.</returns>
        internal static bool TryGetInvokedProcessOutput(string fileName, string arguments, out string output)
        {
            // The process is disposed on every path, including after Kill.
            using (Process process = new Process())
            {
                // UseShellExecute is false, so the "runas" verb has no effect; the child runs with
                // this process's rights.
                process.StartInfo = new ProcessStartInfo
                {
                    FileName = fileName,
                    Arguments = arguments,
                    Verb = "runas",
                    CreateNoWindow = true,
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                };

                process.Start();
                // Read in the background, so the timeout below applies while the child holds
                // stdout.
                Task<string> reading = process.StandardOutput.ReadToEndAsync();

                // A non-zero exit code returns false with the output read; a timeout returns false
                // with no output.
                if (process.WaitForExit((int)ProcessTimeout.TotalMilliseconds))
                {
                    output = reading.Result.Trim();
                    return process.ExitCode == 0;
                }

                process.Kill();
                output = string.Empty;
                return false;
            }
        }

        #endregion Internal Functions
    }
}
