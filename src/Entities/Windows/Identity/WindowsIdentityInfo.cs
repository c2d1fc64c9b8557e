using System.Collections.Generic;

namespace Radar.SystemCollector.Entities.Windows.Identity
{
    /// <summary>
    /// Container type for identity information.
    /// </summary>
    public class WindowsIdentityInfo
    {
        /// <summary>
        /// Default .ctor.
        /// </summary>
        public WindowsIdentityInfo()
        {
            // Both lists start empty so they are never null for serialization or appending.
            UsersInfoData = new List<UserInfo>();
            GroupInfoData = new List<GroupInfo>();
        }

        /// <summary>
        /// It holds the list of information of available users in a system.
        /// </summary>
        public List<UserInfo> UsersInfoData { get; internal set; }

        /// <summary>
        /// It holds the list of information of available groups in a system.
        /// </summary>
        public List<GroupInfo> GroupInfoData { get; internal set; }
    }
}
