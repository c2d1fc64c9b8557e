/*
 * Runs the Windows collection mode once and prints its result to standard output as indented JSON,
 * returning exit code 0; any exception instead writes only its message to standard error and
 * returns 1.
 */
using System;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Radar.SystemCollector.Modes.Implementation.Windows;

namespace Radar.SystemCollector.Examples.Collect
{
    /// <summary>
    /// Runs a collection and writes the result as indented JSON.
    /// </summary>
    internal static class Program
    {
        private static async Task<int> Main()
        {
            try
            {
                var result = await new ReaMode().Execute();
                Console.WriteLine(JsonConvert.SerializeObject(result, Formatting.Indented));
                return 0;
            }
            catch (Exception exception)
            {
                Console.Error.WriteLine(exception.Message);
                return 1;
            }
        }
    }
}
