using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using ValteMex.Logging;
using ValteMex.Orion.Common;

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
    }
}
