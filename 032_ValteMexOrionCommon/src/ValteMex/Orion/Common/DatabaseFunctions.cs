using System;
using System.Data;
using System.Data.SqlClient;

namespace ValteMex.Orion.Common
{
    /// <summary>
    /// Connections to the Orion database and typed reads of a data reader's columns (a null column gives the
    /// type's default).
    /// </summary>
    public static class DatabaseFunctions
    {
        /// <summary>An opened connection to the Orion database; disposed when it cannot be opened.</summary>
        public static SqlConnection CreateConnection()
        {
            var connection = new SqlConnection(OrionConfiguration.ConnectionString);
            try
            {
                connection.Open();
            }
            catch
            {
                connection.Dispose();
                throw;
            }
            return connection;
        }

        public static SqlConnection OpenNewDatabaseConnection()
        {
            return CreateConnection();
        }

        /// <summary>
        /// Opens a connection to the Orion database and runs a trivial query on it; throws when either fails.
        /// </summary>
        public static void CheckDatabaseConnection()
        {
            using (var connection = OpenNewDatabaseConnection())
            using (var command = new SqlCommand("SELECT 1", connection))
            {
                command.ExecuteScalar();
            }
        }

        public static string GetString(IDataReader reader, string column) { return GetString(reader, reader.GetOrdinal(column)); }
        public static string GetString(IDataReader reader, int index) { return reader.IsDBNull(index) ? null : Convert.ToString(reader.GetValue(index)); }

        public static int GetInt32(IDataReader reader, string column) { return GetInt32(reader, reader.GetOrdinal(column)); }
        public static int GetInt32(IDataReader reader, int index) { return reader.IsDBNull(index) ? 0 : Convert.ToInt32(reader.GetValue(index)); }

        public static short GetInt16(IDataReader reader, string column) { return GetInt16(reader, reader.GetOrdinal(column)); }
        public static short GetInt16(IDataReader reader, int index) { return reader.IsDBNull(index) ? (short)0 : Convert.ToInt16(reader.GetValue(index)); }

        public static long GetLong(IDataReader reader, string column) { return GetLong(reader, reader.GetOrdinal(column)); }
        public static long GetLong(IDataReader reader, int index) { return reader.IsDBNull(index) ? 0L : Convert.ToInt64(reader.GetValue(index)); }

        public static byte GetByte(IDataReader reader, string column) { return GetByte(reader, reader.GetOrdinal(column)); }
        public static byte GetByte(IDataReader reader, int index) { return reader.IsDBNull(index) ? (byte)0 : Convert.ToByte(reader.GetValue(index)); }

        public static double GetDouble(IDataReader reader, string column) { return GetDouble(reader, reader.GetOrdinal(column)); }
        public static double GetDouble(IDataReader reader, int index) { return reader.IsDBNull(index) ? 0.0 : Convert.ToDouble(reader.GetValue(index)); }

        public static bool GetBoolean(IDataReader reader, string column) { return GetBoolean(reader, reader.GetOrdinal(column)); }
        public static bool GetBoolean(IDataReader reader, int index) { return !reader.IsDBNull(index) && Convert.ToBoolean(reader.GetValue(index)); }

        public static DateTime GetDateTime(IDataReader reader, string column) { return GetDateTime(reader, reader.GetOrdinal(column)); }
        public static DateTime GetDateTime(IDataReader reader, int index) { return reader.IsDBNull(index) ? DateTime.MinValue : Convert.ToDateTime(reader.GetValue(index)); }

        /// <summary>The column's date marked as the given kind (the database stores local or UTC times without saying which).</summary>
        public static DateTime GetDateTime(IDataReader reader, int index, DateTimeKind kind) { return DateTime.SpecifyKind(GetDateTime(reader, index), kind); }

        public static Guid GetGuid(IDataReader reader, string column) { return GetGuid(reader, reader.GetOrdinal(column)); }
        public static Guid GetGuid(IDataReader reader, int index) { return reader.IsDBNull(index) ? Guid.Empty : (Guid)reader.GetValue(index); }

        /// <summary>
        /// A user-given SQL fragment (a filter) without what could end the statement or hide the rest
        /// of it: statement separators and comment markers are removed.
        /// </summary>
        public static string CleanSQLParam(string value)
        {
            if (string.IsNullOrEmpty(value))
                return value;
            return value.Replace(";", string.Empty).Replace("--", string.Empty).Replace("/*", string.Empty).Replace("*/", string.Empty);
        }
    }
}
