using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using ValteMex.Logging;
using ValteMex.Orion.Common;
using ValteMex.Orion.Core.Common.Models;

namespace ValteMex.Orion.Core.Common
{
    /// <summary>
    /// Lists the installed product modules from the Modules table (Name, Version).
    /// </summary>
    public static class ModulesCollector
    {
        private static readonly Log _log = new Log();

        /// <summary>
        /// Installed module names with their versions; empty when they cannot be read.
        /// </summary>
        public static Dictionary<string, Version> GetModules()
        {
            var modules = new Dictionary<string, Version>(StringComparer.OrdinalIgnoreCase);
            try
            {
                using (SqlCommand command = SqlHelper.GetTextCommand("SELECT Name, Version FROM Modules"))
                using (IDataReader reader = SqlHelper.ExecuteReader(command))
                {
                    while (reader.Read())
                    {
                        Version version;
                        modules[reader.GetString(0)] = Version.TryParse(Convert.ToString(reader[1]), out version) ? version : new Version(0, 0);
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error("Cannot read the installed modules.", ex);
            }
            return modules;
        }

        /// <summary>
        /// The installed version of a module, or null when it is not installed.
        /// </summary>
        public static Version GetModuleVersion(string moduleName)
        {
            Version version;
            return GetModules().TryGetValue(moduleName, out version) ? version : null;
        }

        /// <summary>
        /// Whether the module of the given short name is installed.
        /// </summary>
        public static bool IsModuleInstalled(string moduleName)
        {
            return GetModuleVersion(moduleName) != null;
        }

        /// <summary>
        /// Whether a module is installed for the navigation tab of that name (a module's row shares its ID with
        /// its tab); false when this cannot be read.
        /// </summary>
        public static bool IsModuleInstalledbyTabName(string tabName)
        {
            try
            {
                return SqlHelper.ExecuteExistsParams("SELECT m.ID FROM Modules m INNER JOIN Tabs t ON t.ID = m.ID WHERE t.Name = @tabName",
                    new SqlParameter("@tabName", tabName));
            }
            catch (Exception ex)
            {
                _log.Error("Cannot read the modules of the tabs.", ex);
                return false;
            }
        }

        /// <summary>
        /// What is known of an installed module (its tag is its name), or null when it is not installed.
        /// </summary>
        public static ModuleInfo GetModuleInfo(string productTag)
        {
            Version version = GetModuleVersion(productTag);
            if (version == null)
                return null;
            return new ModuleInfo { ProductTag = productTag, ProductName = productTag, ProductShortName = productTag, ProductDisplayName = productTag, Version = version.ToString() };
        }
    }
}
