using System;
using System.Data;
using System.Data.SqlClient;
using ValteMex.Orion.Common;

namespace ValteMex.Netflow.Common
{
    /// <summary>
    /// The NetFlowGlobalSettings table (KeyName, Value).
    /// </summary>
    public class GlobalSettingsDAL : IGlobalSettingsDAL
    {
        public static readonly GlobalSettingsDAL Instance = new GlobalSettingsDAL();

        /// <summary>
        /// Every global setting; a key missing from the table is asked of the database's defaults.
        /// </summary>
        public static ISettingsDictionary GetAllGlobalSetting()
        {
            var result = new SettingsDictionary(DefaultGetNetflowGlobalSettingDefautlValue);
            using (SqlCommand cmd = SqlHelper.GetTextCommand("SELECT KeyName, Value FROM NetFlowGlobalSettings"))
            using (IDataReader reader = SqlHelper.ExecuteReader(cmd))
            {
                while (reader.Read())
                {
                    string key = DatabaseFunctions.GetString(reader, 0);
                    if (key != null && !result.ContainsKey(key))
                        result.Add(key, DatabaseFunctions.GetString(reader, 1));
                }
            }
            return result;
        }

        /// <summary>
        /// The value the database's settings procedure gives for a key, or null when it has none.
        /// </summary>
        public static string DefaultGetNetflowGlobalSettingDefautlValue(string key)
        {
            using (SqlCommand cmd = SqlHelper.GetTextCommand("EXEC dbo.swsp_NetFlowGlobalSettingsGetSettings @key"))
            {
                cmd.Parameters.AddWithValue("@key", key);
                object value = SqlHelper.ExecuteScalar(cmd);
                return value == null || value == DBNull.Value ? null : Convert.ToString(value);
            }
        }

        /// <summary>
        /// Stores the value under the key, adding the key when it is new.
        /// </summary>
        public static void SetData(string key, string value, string type)
        {
            const string sql = "IF EXISTS (SELECT 1 FROM NetFlowGlobalSettings WHERE KeyName = @KeyName) " +
                               "UPDATE NetFlowGlobalSettings SET Value = @Value WHERE KeyName = @KeyName " +
                               "ELSE INSERT INTO NetFlowGlobalSettings (KeyName, Value) VALUES (@KeyName, @Value)";
            using (SqlCommand cmd = SqlHelper.GetTextCommand(sql))
            {
                cmd.Parameters.AddWithValue("@KeyName", key);
                cmd.Parameters.AddWithValue("@Value", (object)value ?? DBNull.Value);
                SqlHelper.ExecuteNonQuery(cmd);
            }
        }

        /// <summary>
        /// False when the table has no row for the key.
        /// </summary>
        public static bool TryGetGlobalSetting(string key, out string value)
        {
            using (SqlCommand cmd = SqlHelper.GetTextCommand("SELECT Value FROM NetFlowGlobalSettings WHERE KeyName = @KeyName"))
            {
                cmd.Parameters.AddWithValue("@KeyName", key);
                using (IDataReader reader = SqlHelper.ExecuteReader(cmd))
                {
                    value = reader.Read() ? DatabaseFunctions.GetString(reader, 0) : null;
                    return value != null;
                }
            }
        }

        /// <summary>
        /// The stored value, else the default the database's settings procedure gives.
        /// </summary>
        public static string GetGlobalSetting(string key)
        {
            string value;
            return TryGetGlobalSetting(key, out value) ? value : DefaultGetNetflowGlobalSettingDefautlValue(key);
        }

        public static string GetGlobalSetting(string key, string defaultValue)
        {
            string value;
            return TryGetGlobalSetting(key, out value) ? value : defaultValue;
        }

        string IGlobalSettingsDAL.GetGlobalSetting(string key, bool useCache)
        {
            return useCache ? GlobalSettingsDALCached.GetString(key) : GetGlobalSetting(key);
        }
    }
}
