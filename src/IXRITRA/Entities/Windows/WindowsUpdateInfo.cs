/*
 * Describes one Windows update with its article, bulletin and superseded update ID lists, and
 * gives it value equality in which the order of list items does not matter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace Radar.SystemCollector.IXRITRA.Entities.Windows
{
    public sealed class WindowsUpdateInfo : IEquatable<WindowsUpdateInfo>
    {
        public string UpdateId { get; set; }

        public string Title { get; set; }

        [JsonProperty(PropertyName = "KBArticleIDs")]
        public List<string> Articles { get; set; }

        [JsonProperty(PropertyName = "SecurityBulletinIDs")]
        public List<string> Bulletins { get; set; }

        [JsonProperty(PropertyName = "SupersededUpdateIDs")]
        public List<string> SupersededUpdates { get; set; }

        /// <summary>
        /// Each list is sorted before comparing, so ["2","1"] equals ["1","2"], while duplicates
        /// still count. All three lists must be non-null on both sides, because OrderBy throws on a
        /// null source.
        /// </summary>
        public bool Equals(WindowsUpdateInfo other) =>
            other != null &&
            this.UpdateId == other.UpdateId &&
            this.Title == other.Title &&
            this.Articles.OrderBy(a => a).SequenceEqual(other.Articles.OrderBy(a => a)) &&
            this.Bulletins.OrderBy(b => b).SequenceEqual(other.Bulletins.OrderBy(b => b)) &&
            this.SupersededUpdates.OrderBy(s => s).SequenceEqual(other.SupersededUpdates.OrderBy(s => s));

        public override bool Equals(object obj) => Equals(obj as WindowsUpdateInfo);

        /// <summary>
        /// The lists are sorted before joining, as in Equals, so equal entries hash alike.
        /// </summary>
        public override int GetHashCode() =>
            (this.UpdateId,
            this.Title,
            string.Join(string.Empty, this.Articles.OrderBy(a => a)),
            string.Join(string.Empty, this.Bulletins.OrderBy(b => b)),
            string.Join(string.Empty, this.SupersededUpdates.OrderBy(s => s))).GetHashCode();
    }
}
