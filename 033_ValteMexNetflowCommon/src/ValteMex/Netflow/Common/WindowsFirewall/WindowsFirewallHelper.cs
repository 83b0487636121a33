using System;
using System.Runtime.InteropServices;

namespace ValteMex.Netflow.Common.WindowsFirewall
{
    /// <summary>
    /// Asks the Windows Firewall (its COM manager, HNetCfg.FwMgr) about the current profile.
    /// </summary>
    public static class WindowsFirewallHelper
    {
        private static dynamic GetCurrentProfile()
        {
            Type type = Type.GetTypeFromProgID("HNetCfg.FwMgr", false);
            if (type == null)
                throw new PlatformNotSupportedException("The Windows Firewall is not available.");
            dynamic manager = Activator.CreateInstance(type);
            return manager.LocalPolicy.CurrentProfile;
        }

        public static bool IsFirewallEnabled()
        {
            return GetCurrentProfile().FirewallEnabled;
        }

        /// <summary>Whether the program at the path is on the firewall's list of authorized applications and enabled there.</summary>
        public static bool IsApplicationAuthorized(string applicationPath)
        {
            foreach (dynamic application in GetCurrentProfile().AuthorizedApplications)
            {
                if (string.Equals((string)application.ProcessImageFileName, applicationPath, StringComparison.OrdinalIgnoreCase))
                    return application.Enabled;
            }
            return false;
        }
    }
}
