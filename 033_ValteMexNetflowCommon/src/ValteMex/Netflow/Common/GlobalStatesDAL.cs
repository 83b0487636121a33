/*
 * Keeps named states in NetFlowGlobalStates, one text value per key, and goes to the database on
 * every property get and set, with nothing cached. The typed properties convert the text to and
 * from bool or DateTime, while GetState runs the scalar read and SetState the upsert.
 */
using System;
using System.Data.SqlClient;
using System.Globalization;
using ValteMex.Orion.Common;

namespace ValteMex.Netflow.Common
{
    /// <summary>
    /// States the NetFlow programs keep between runs, in the NetFlowGlobalStates table (KeyName, Value).
    /// </summary>
    public class GlobalStatesDAL
    {
        /// <summary>Whether endpoints stored before name resolution was on still wait to be resolved.</summary>
        public bool ResolveOldPersistentDNS
        {
            // Reads as true for "1" or "True" in any casing; a missing row or any other text reads
            // as false, and the setter writes "1" or "0".
            get { string value = GetState("ResolveOldPersistentDNS"); return value != null && (value == "1" || string.Equals(value, bool.TrueString, StringComparison.OrdinalIgnoreCase)); }
            set { SetState("ResolveOldPersistentDNS", value ? "1" : "0"); }
        }

        /// <summary>Endpoints whose latest flow is no later than this are the old ones to resolve.</summary>
        public DateTime LastReadedOldPersistentDNS
        {
            // A missing row gives DateTime.MaxValue; stored text that is not a date makes the
            // getter throw, and the setter's round-trip "o" text is what this invariant parse
            // reads back.
            get { string value = GetState("LastReadedOldPersistentDNS"); return value == null ? DateTime.MaxValue : DateTime.Parse(value, CultureInfo.InvariantCulture); }
            set { SetState("LastReadedOldPersistentDNS", value.ToString("o", CultureInfo.InvariantCulture)); }
        }

        public string LastResetUnknownTrafficNotificationsId
        {
            get { return GetState("LastResetUnknownTrafficNotificationsId"); }
            set { SetState("LastResetUnknownTrafficNotificationsId", value); }
        }

        private static string GetState(string key)
        {
            using (SqlCommand cmd = SqlHelper.GetTextCommand("SELECT Value FROM NetFlowGlobalStates WHERE KeyName = @KeyName"))
            {
                cmd.Parameters.AddWithValue("@KeyName", key);
                object value = SqlHelper.ExecuteScalar(cmd);
                return value == null || value == DBNull.Value ? null : Convert.ToString(value, CultureInfo.InvariantCulture);
            }
        }

        private static void SetState(string key, string value)
        {
            // Check then update or insert in one batch, so the key ends with one row holding the
            // value; a null value is stored as SQL NULL, which GetState returns as null.
            const string sql = "IF EXISTS (SELECT 1 FROM NetFlowGlobalStates WHERE KeyName = @KeyName) " +
                               "UPDATE NetFlowGlobalStates SET Value = @Value WHERE KeyName = @KeyName " +
                               "ELSE INSERT INTO NetFlowGlobalStates (KeyName, Value) VALUES (@KeyName, @Value)";
            using (SqlCommand cmd = SqlHelper.GetTextCommand(sql))
            {
                cmd.Parameters.AddWithValue("@KeyName", key);
                cmd.Parameters.AddWithValue("@Value", (object)value ?? DBNull.Value);
                SqlHelper.ExecuteNonQuery(cmd);
            }
        }
    }
}
