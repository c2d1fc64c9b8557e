using System.Collections.Generic;
using System.DirectoryServices.AccountManagement;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Radar.SystemCollector.Entities.Windows.Identity
{
    /// <summary>
    /// Information about Windows user group.
    /// </summary>
    public class GroupInfo
    {
        #region Constructor

        /// <summary>
        /// Internal .ctor.
        /// </summary>
        /// <param name="group">instance of <see cref="GroupPrincipal" />.</param>
        internal GroupInfo(GroupPrincipal group)
        {
            // An unset scope becomes the enum default instead of null.
            GroupScope = group.GroupScope.GetValueOrDefault();
            Name = group.Name;
            Description = group.Description;
            IsSecurityGroup = group.IsSecurityGroup;
            // Sid is read without a null check, so a group with no SID throws here, unlike
            // UserInfo.
            Sid = group.Sid.Value;
        }

        /// <summary>
        /// Default Constructor for building JSON object.
        /// </summary>
        [JsonConstructor]
        private GroupInfo()
        {
        }

        #endregion Constructor

        #region Properties.

        /// <summary>
        /// It holds the scope of the group which <see cref="GroupPrincipal" /> is defining.
        /// </summary>
        [JsonProperty(PropertyName = "Scope")]
        [JsonConverter(typeof(StringEnumConverter))]
        public GroupScope GroupScope { get; set; }

        /// <summary>
        /// It holds group name for a particular user.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// It holds group description for a particular user.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// It holds the information if group is security group or not.
        /// </summary>
        public bool? IsSecurityGroup { get; set; }

        /// <summary>
        /// It holds group Sid.
        /// </summary>
        public string Sid { get; set; }

        /// <summary>
        /// It holds the list of group members.
        /// </summary>
        public List<string> Members { get; set; }

        #endregion Properties.
    }
}
