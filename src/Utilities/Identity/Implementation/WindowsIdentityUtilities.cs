namespace Radar.SystemCollector.Utilities.Identity.Implementation
{
    using System.Security.Principal;

    /// <summary>
    /// Defines helper methods for <see cref="WindowsIdentity"/>.
    /// </summary>
    public static class WindowsIdentityUtilities
    {
        /// <summary>
        /// Checks if current user is built-in administrator.
        /// </summary>
        /// <returns>Pass or fail.</returns>
        internal static bool IsRunningByBuiltInAdmin()
        {
            using (var user = WindowsIdentity.GetCurrent())
            {
                // Checks membership in the local Administrators group for the current process
                // token.
                return new WindowsPrincipal(user).IsInRole(WindowsBuiltInRole.Administrator);
            }
        }
    }
}
