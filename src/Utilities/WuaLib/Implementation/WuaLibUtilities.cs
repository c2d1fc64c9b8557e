/*
 * Creates Windows Update Agent COM objects by ProgID: one method reads and checks the agent
 * version, the other builds the service manager used by the extension methods. Each logs failures
 * and returns null or false instead of throwing.
 */
using System;
using NLog;
using WUApiLib;

namespace Radar.SystemCollector.Utilities.WuaLib.Implementation
{
    public static class WuaLibUtilities
    {
        private static readonly Version MinimalAgentVersion = new Version("5.4.3790.1000");
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();

        public static Version GetAndCheckWuaVersion()
        {
            // https://docs.microsoft.com/en-us/windows/win32/wua_sdk/finding-and-downloading-updates#analyzing-the-result
            Version wuaVersion;
            try
            {
                // A null agent info or a non-string result falls back to an empty string, which
                // Version rejects, so that case also ends in the catch and returns null.
                wuaVersion = new Version(((IWindowsUpdateAgentInfo)Activator.CreateInstance(Type.GetTypeFromProgID("Microsoft.Update.AgentInfo")))
                                         ?.GetInfo("ProductVersionString") as string 
                                         ?? string.Empty); 
            }
            catch (Exception e)
            {
                Log.Error(e, "Cannot read a version form a Windows Update Agent.");
                return null;
            }

            // An older agent is only logged and its version is still returned; for example,
            // 5.4.3790.999 logs the notice, while 7.6.7600.256 does not.
            if (wuaVersion < MinimalAgentVersion)
                Log.Info("Windows Update Agent is not up-to-date");

            Log.Info($"Windows Update Agent version: {wuaVersion}");
            return wuaVersion;
        }

        public static bool TryGetUpdateServiceManager(out UpdateServiceManager updateServiceManager)
        {
            updateServiceManager = null;
            try
            {
                updateServiceManager = (UpdateServiceManager)Activator.CreateInstance(Type.GetTypeFromProgID("Microsoft.Update.ServiceManager"));
            }
            catch (Exception e)
            {
                Log.Error(e, "Unable to create Windows updates service manager instance.");
                return false;
            }

            return true;
        }
    }
}
