using System;
using ValteMex.Orion.Common;

namespace ValteMex.Orion.Core.Common
{
    /// <summary>
    /// Settings of the Orion installation kept in the Core registry key
    /// (<see cref="OrionConfiguration.CoreRegistryKey"/>).
    /// </summary>
    public static class RegistrySettings
    {
        public static string GetInstallLocation()
        {
            return OrionConfiguration.InstallPath;
        }

        /// <summary>
        /// Whether the website may show secure data such as community strings (setting
        /// "AllowSecureDataOnWeb"); no when not set.
        /// </summary>
        public static bool AllowSecureDataOnWeb()
        {
            return GetFlag("AllowSecureDataOnWeb", false);
        }

        /// <summary>
        /// The product version as shown to users (setting "VersionDisplayString"); empty when not set.
        /// </summary>
        public static string GetVersionDisplayString()
        {
            return Convert.ToString(OrionConfiguration.GetCoreSetting("VersionDisplayString", string.Empty));
        }

        /// <summary>
        /// Whether this is a full Orion server (setting "IsFullOrion"); yes when not set.
        /// </summary>
        public static bool IsFullOrion()
        {
            return GetFlag("IsFullOrion", true);
        }

        /// <summary>
        /// Whether this server runs only the website, for another main server (setting "IsWebOnly");
        /// no when not set.
        /// </summary>
        public static bool IsWebOnly()
        {
            return GetFlag("IsWebOnly", false);
        }

        private static bool GetFlag(string name, bool defaultValue)
        {
            string value = Convert.ToString(OrionConfiguration.GetCoreSetting(name, null));
            if (string.IsNullOrEmpty(value))
                return defaultValue;
            return value == "1" || string.Equals(value, "true", StringComparison.OrdinalIgnoreCase);
        }
    }
}
