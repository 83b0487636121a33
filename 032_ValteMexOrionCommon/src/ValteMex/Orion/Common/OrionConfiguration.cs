using System.Configuration;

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
    }
}
