using System;
using System.Data.SqlClient;
using ValteMex.Orion.Common;

namespace ValteMex.Netflow.Common
{
    /// <summary>
    /// Checks that the NetFlow database schema (its version in NetFlowGlobalSettings, key DbVersion) is at
    /// least the version these programs were built for.
    /// </summary>
    public static class DbSchemaVersionChecker
    {
        /// <summary>A schema version the programs need.</summary>
        public sealed class DbVersionRequirement
        {
            internal DbVersionRequirement(Version dbVersion)
            {
                DbVersion = dbVersion;
            }

            public Version DbVersion { get; private set; }
        }

        /// <summary>The major and minor version of this assembly.</summary>
        public static DbVersionRequirement RequiredDbVersionForRun
        {
            get
            {
                Version version = typeof(DbSchemaVersionChecker).Assembly.GetName().Version;
                return new DbVersionRequirement(new Version(version.Major, version.Minor));
            }
        }

        /// <summary>The schema version the database tells, or null when it tells none.</summary>
        public static string GetDbVersion()
        {
            using (SqlCommand cmd = SqlHelper.GetTextCommand("SELECT Value FROM NetFlowGlobalSettings WHERE KeyName = @KeyName"))
            {
                cmd.Parameters.AddWithValue("@KeyName", "DbVersion");
                object value = SqlHelper.ExecuteScalar(cmd);
                return value == null || value == DBNull.Value ? null : Convert.ToString(value);
            }
        }

        public static bool CheckIfCurrentDbVersionIsValid()
        {
            Version current;
            return Version.TryParse(GetDbVersion(), out current) && current >= RequiredDbVersionForRun.DbVersion;
        }
    }
}
