/*
 * Records metadata about one collection run: start and end times, whether it ran elevated, the
 * product version, and a data format number derived from that version. The public constructor
 * fills these from the running process, while the JSON constructor restores only the start time
 * and lets the serializer set the attributed properties.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Radar.SystemCollector.Utilities.Diagnostics.Implementation;
using Radar.SystemCollector.Utilities.Identity.Implementation;

namespace Radar.SystemCollector.Entities
{
    public class CollectionInfo
    {
        /// <summary>
        /// Maps the first product version of each data format to that format's number.
        /// </summary>
        private readonly Dictionary<Version, int> dataFormatVersionMap = new Dictionary<Version, int>
        {
            { new Version("3.0.0"), 1 },
            { new Version("3.3.0"), 2 }
        };

        public CollectionInfo()
        {
            StartDateTime = DateTime.UtcNow;

            IsRunWithElevatedPrivileges = WindowsIdentityUtilities.IsRunningByBuiltInAdmin();

            ProductVersion = FileVersionInfoUtilities.GetProductVersion();
            // Picks the value of the highest map entry not above ProductVersion. For 3.4.0 both
            // entries qualify and 2 is chosen, and for 3.0.0 the result is 1. For 2.9.0 none
            // qualify, so LastOrDefault yields 0, and new Version throws if ProductVersion cannot
            // be parsed as a version.
            DataFormatVersion = this.dataFormatVersionMap.OrderBy(k => k.Key)
                .Where(kvp => new Version(ProductVersion) >= kvp.Key)
                .LastOrDefault().Value;
        }

        [JsonConstructor]
        private CollectionInfo(DateTime startDateTime)
        {
            this.StartDateTime = startDateTime;
        }

        public DateTime StartDateTime { get; }

        [JsonProperty]
        public DateTime EndDateTime { get; internal set; }

        [JsonProperty]
        public bool IsRunWithElevatedPrivileges { get; internal set; }

        [JsonProperty]
        public string ProductVersion { get; internal set; }

        [JsonProperty]
        public int DataFormatVersion { get; internal set; }
    }
}
