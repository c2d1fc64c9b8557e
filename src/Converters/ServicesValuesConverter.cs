using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Radar.SystemCollector.Converters
{
    /// <summary>
    ///     Converts Return values to strings of human readable rates
    ///     https://strontic.github.io/xcyclopedia/library/sc.exe-5670ECC5FD71DABFF41796830ACC537E
    /// </summary>
    public static class ServicesValuesConverter
    {
        /// <summary>
        ///     Takes the sub command from STARTTYPE return values
        ///     https://strontic.github.io/xcyclopedia/library/sc.exe-5670ECC5FD71DABFF41796830ACC537E#qc
        /// </summary>
        /// <param name="startTypeValue">STARTTYPE service return value string</param>
        /// <returns>Human readable service start type</returns>
        public static string ConvertStartType(string startTypeValue)
        {
            // Matching is exact and ordinal, so " 2", "02" or "2 AUTO_START" all fall through to
            // "Unknown".
            switch (startTypeValue)
            {
                case "0": return "Boot";
                case "1": return "System";
                case "2": return "Automatic";
                case "3": return "Demand";
                case "4": return "Disabled";
                default: return "Unknown";
            }
        }

        /// <summary>
        ///     Takes the sub command from TYPE return values
        ///     https://strontic.github.io/xcyclopedia/library/sc.exe-5670ECC5FD71DABFF41796830ACC537E#qd
        /// </summary>
        /// <param name="serviceTypeValue">TYPE service return value string</param>
        /// <returns>Human readable service type</returns>
        public static List<string> ConvertServiceType(string serviceTypeValue)
        {
            var valuesList = new List<string>();

            // A failed parse leaves value at zero, so null or non-numeric input sets no bit and
            // yields the "Unknown" list.
            _ = int.TryParse(serviceTypeValue, out var value);

            // Flags are tested independently, so one code can map to several names; 0x110 gives
            // only "Win32 Own Process" because 0x100 is not checked.
            if ((value & 0x00000001) == 0x00000001)
            {
                valuesList.Add("Kernel Driver");
            }

            if ((value & 0x00000002) == 0x00000002)
            {
                valuesList.Add("File System Driver");
            }

            if ((value & 0x00000004) == 0x00000004)
            {
                valuesList.Add("Adapter Argument Set");
            }

            if ((value & 0x00000010) == 0x00000010)
            {
                valuesList.Add("Win32 Own Process");
            }

            if ((value & 0x00000020) == 0x00000020)
            {
                valuesList.Add("Win32 Share Process");
            }

            // Callers always get a non-empty list; "Unknown" also covers codes whose set bits are
            // all outside the five checked ones.
            if (!valuesList.Any())
            {
                return new List<string> { "Unknown" };
            }

            return valuesList;
        }

        /// <summary>
        ///     Takes the sub command from ERRORCONTROL return values
        ///     https://strontic.github.io/xcyclopedia/library/sc.exe-5670ECC5FD71DABFF41796830ACC537E#os
        /// </summary>
        /// <param name="errorControlValue">ERRORCONTROL service return value string</param>
        /// <returns>Human readable service error control</returns>
        public static string ConvertErrorControl(string errorControlValue)
        {
            // Like the start type, only exact single-digit strings map; anything else returns
            // "Unknown".
            switch (errorControlValue)
            {
                case "0": return "Ignore";
                case "1": return "Normal";
                case "2": return "Severe";
                case "3": return "Critical";
                default: return "Unknown";
            }
        }

        /// <summary>
        ///     Takes the sub command from STATUS return values
        /// </summary>
        /// <param name="cmdQuery">STATUS service return value string</param>
        /// <returns>Human readable service state</returns>
        public static string ConvertStatus(string cmdQuery)
        {
            // Expects text such as "STATE : 4 RUNNING" and returns the word after the number; a
            // null argument throws rather than returning "UNKNOWN".
            var match = Regex.Match(cmdQuery, @"STATE\s+:\s+\d+\s+(\w+)");
            return match.Success ? match.Groups[1].Value : "UNKNOWN";
        }
    }
}
