using System;
using System.Configuration;
using Microsoft.Win32;

namespace ValteMex.Orion.Common
{
    /// <summary>
    /// Settings of the Orion installation that every program shares, read from the program's configuration file.
    /// </summary>
    public static class OrionConfiguration
    {
        /// <summary>Name of the connection string of the Orion database in the configuration file.</summary>
        public const string ConnectionStringName = "ValteMexOrion";

        /// <summary>Connection string of the Orion database (SQL Server).</summary>
        public static string ConnectionString
        {
            get
            {
                var setting = ConfigurationManager.ConnectionStrings[ConnectionStringName];
                if (setting == null)
                    throw new ConfigurationErrorsException(
                        string.Format("Connection string '{0}' is missing from the configuration file.", ConnectionStringName));
                return setting.ConnectionString;
            }
        }

        /// <summary>Registry key (under HKEY_LOCAL_MACHINE) of the settings of the Orion Core installation.</summary>
        public const string CoreRegistryKey = @"SOFTWARE\ValteMex\Orion\Core";

        /// <summary>
        /// A value of the Core installation's registry key; the default when the key or the value is missing.
        /// </summary>
        public static object GetCoreSetting(string name, object defaultValue)
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(CoreRegistryKey))
                return key == null ? defaultValue : key.GetValue(name, defaultValue);
        }

        /// <summary>Folder Orion is installed in: the Core setting "InstallPath", else the program's own folder.</summary>
        public static string InstallPath
        {
            get { return GetCoreSetting("InstallPath", null) as string ?? AppDomain.CurrentDomain.BaseDirectory; }
        }

        /// <summary>Whether this is a demonstration server (Core setting "IsDemoServer" = 1 or "true").</summary>
        public static bool IsDemoServer
        {
            get
            {
                string value = Convert.ToString(GetCoreSetting("IsDemoServer", null));
                return value == "1" || string.Equals(value, "true", StringComparison.OrdinalIgnoreCase);
            }
        }
    }
}
