/*
 * Finds user profiles under the machine ProfileList key whose SID has the form S-1-5-21 followed
 * by four numeric parts, and pairs each SID with the path of its ntuser.dat hive. It also checks
 * whether a SID's hive is loaded under HKEY_USERS. The two methods share no state and can be
 * called in any order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.Win32;
using Radar.SystemCollector.Entities.Windows;
using Radar.SystemCollector.Utilities.Diagnostics.Implementation;
using Radar.SystemCollector.Utilities.RegistryEntry.Implementation;

namespace Radar.SystemCollector.Utilities.Identity.Implementation
{
    public static class SystemUserUtilities
    {
        /// <summary>
        /// This is an iterator, so the ProfileList key is opened only when enumeration starts and
        /// is disposed when it finishes or the enumerator is disposed. A missing key yields
        /// nothing.
        /// </summary>
        public static IEnumerable<(string sid, string ntUserDatPath)> GetExistingUsersData()
        {
            using (var profileList = RegistryUtilities.OpenSubKeyForReading(RegistryRoot.HKLM,
                @"SOFTWARE\Microsoft\Windows NT\CurrentVersion\ProfileList"))
            {
                TimeSpan regexTimeout = TimeSpan.FromSeconds(10);

                // The pattern has no start anchor, so it matches any name that ends in the SID
                // shape: S-1-5-21-11-22-33-1001 passes and S-1-5-18 does not. A match that runs
                // past 10 seconds throws RegexMatchTimeoutException.
                var subKeys = profileList?.GetSubKeyNames()
                              .Where(subKey => subKey != null && Regex.IsMatch(subKey,
                                  @"S-1-5-21-\d+-\d+\-\d+\-\d+$", RegexOptions.None, regexTimeout)) ??
                              Enumerable.Empty<string>();

                foreach (var sid in subKeys)
                {
                    var profilePath =
                        RegistryUtilities.GetValueFromRegistry($"{profileList.Name}\\{sid}",
                            "ProfileImagePath");

                    // A null ProfileImagePath interpolates as empty, which gives a path that
                    // starts with the separator.
                    yield return (sid, $"{profilePath}{Path.DirectorySeparatorChar}ntuser.dat");
                }
            }
        }

        public static bool IsUserLoggedIn(string sid)
        {
            using (var users = Registry.Users)
            {
                // The comparison is exact and case-sensitive. HKEY_USERS has one subkey per loaded
                // hive, so this is true only while that SID's hive is loaded.
                return users != null && users.GetSubKeyNames().Any(subKey => subKey == sid);
            }
        }
    }
}
