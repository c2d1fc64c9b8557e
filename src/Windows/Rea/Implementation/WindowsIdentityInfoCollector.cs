/*
 * Builds the machine's local user and group inventory, unless the type string names a domain
 * controller, in which case nothing is collected. A WindowsIdentityUtilities bound to the machine
 * context supplies the principals. Each user is stored with its group SIDs and each group with its
 * members, filling the UsersInfoData and GroupInfoData lists inherited from WindowsIdentityInfo.
 * Every principal is disposed as soon as its record is built. A private JSON constructor lets
 * deserialization create the object without running collection.
 */
using System;
using System.DirectoryServices.AccountManagement;
using System.Linq;
using Newtonsoft.Json;
using NLog;
using Radar.SystemCollector.Entities.Windows.Identity;
using Radar.SystemCollector.IXRITRA.Entities;
using Radar.SystemCollector.Utilities.Identity.Implementation;

namespace Radar.SystemCollector.Windows.Rea.Implementation
{
    public sealed class WindowsIdentityInfoCollector : WindowsIdentityInfo
    {
        private const ContextType DefaultContext = ContextType.Machine;
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();

        public WindowsIdentityInfoCollector(string type)
        {
            // Enum.TryParse is case-sensitive here and also accepts numeric strings. A null, empty
            // or unparsable type goes on to collect, and so does any type other than
            // DomainController.
            if (!string.IsNullOrEmpty(type) && Enum.TryParse(type, out GeneralHardwareType generalType) &&
                generalType == GeneralHardwareType.DomainController)
            {
                Log.Info("Identities data collection is skipped since machine has been identified as Domain Controller.");

                return;
            }

            Log.Info("Identities data collection started...");

            using (WindowsIdentityUtilities wiu = new WindowsIdentityUtilities(ContextType.Machine))
            {
                foreach (UserPrincipal userPrincipal in wiu.GetUsersFromPrincipals())
                {
                    using (userPrincipal)
                    {
                        // ToList runs inside the using, so the group SIDs are read before the
                        // principal is disposed.
                        var user = new UserInfo(userPrincipal)
                            { GroupMembership = wiu.GetUserGroupSids(userPrincipal).ToList() };

                        UsersInfoData.Add(user);
                    }
                }

                // The count covers only users added by the loop above, plus anything already in
                // UsersInfoData when the constructor started.
                Log.Info($"Collected {UsersInfoData.Count} users from {ContextType.Machine} context.");

                foreach (GroupPrincipal groupPrincipal in wiu.GetGroupsFromPrincipals())
                {
                    using (groupPrincipal)
                    {
                        var group = new GroupInfo(groupPrincipal);

                        try
                        {
                            // On either failure the group is still added, with Members left as it
                            // was before this assignment.
                            group.Members = wiu.GetGroupMembers(groupPrincipal).ToList();
                        }
                        catch (PrincipalOperationException ex)
                        {
                            Log.Warn(ex,
                                $"Cannot obtain group {group.Sid} members correctly. Ensure local members have been deleted if Azure AD/Entra ID is in use.");
                        }
                        catch (Exception ex)
                        {
                            Log.Warn(ex, $"Cannot obtain group {group.Sid} members correctly due to unexpected error. Ensure local members and groups are properly configured.");
                        }

                        GroupInfoData.Add(group);
                    }
                }

                Log.Info($"Collected {GroupInfoData.Count} groups from {ContextType.Machine} context.");
            }

            Log.Info("Identities data collection ended.");
        }

        /// <summary>
        /// The unused bool only keeps this signature apart from the public constructor.
        /// </summary>
        [JsonConstructor]
        private WindowsIdentityInfoCollector(bool isBeingDeserialized)
        {
        }
    }
}
