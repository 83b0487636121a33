/*
 * Wraps the database calls that the maintenance code relies on: inserting an event row through a
 * stored procedure, reading and stamping per-operation last-run times in
 * NetFlowDataBaseMaintenanceStatistic, and reading global settings by key. Each setting-backed
 * property calls GetSettingValue on every access, so each read is a fresh round trip. Each one
 * falls back to a hard-coded default when the setting is absent or NULL. GetLastExecutionTime and
 * UpdateDatabaseMaintenanceStats work as a pair: callers read the dictionary to decide what is
 * due, then stamp an operation's row once it has run.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using ValteMex.Orion.Common;

namespace ValteMex.Netflow.DataBaseMaintenance
{
    internal static class EventsHelper
    {
        public static void InsertEvent(string message)
        {
            // Every event is written with zeroed node and object ids, an empty one-character
            // object type and the same event type, so only the message text differs between calls.
            const string queryText = "EXEC dbo.swsp_EventsIns @NetworkNode, @NetObjectID, @NetObjectType, @EventType, @Message";

            using (var cmd = SqlHelper.GetTextCommand(queryText))
            {
                cmd.Parameters.Add("@NetworkNode", SqlDbType.Int).Value = 0;
                cmd.Parameters.Add("@NetObjectID", SqlDbType.Int).Value = 0;
                cmd.Parameters.Add("@NetObjectType", SqlDbType.Char, 1).Value = "";
                cmd.Parameters.Add("@EventType", SqlDbType.Int).Value = 304;
                cmd.Parameters.Add("@Message", SqlDbType.NText).Value = message;
                SqlHelper.ExecuteNonQuery(cmd);
            }
        }
    }


   public static class DatabaseMaintenanceHelper
    {
        internal static System.Collections.Generic.IDictionary<string, DateTime> GetLastExecutionTime()
        {
            System.Collections.Generic.IDictionary<string, DateTime> returnValue = new System.Collections.Generic.Dictionary<string, DateTime>();

            const string queryText = @"Select Operation, LastExecuted
                           From NetFlowDataBaseMaintenanceStatistic WITH (NOLOCK)";

            using (var cmd = SqlHelper.GetTextCommand(queryText))
            {
                using (var reader = SqlHelper.ExecuteReader(cmd))
                {

                    while (reader.Read())
                    {
                        // Keys come from the Operation column. A repeated Operation value makes
                        // Dictionary.Add throw ArgumentException, and the using blocks still
                        // dispose the reader and command.
                        returnValue.Add(reader.GetString(0), reader.GetDateTime(1));
                    }
                }
            }
            return returnValue;

        }

        public static object GetSettingValue(string settingName)
        {

            const string queryText = "EXEC dbo.swsp_NetFlowGlobalSettingsGetSettings @key";

            object returnValue;
            // Unlike the other helpers here, this opens its own connection through
            // DatabaseFunctions, and that connection is disposed before the value is returned.
            using (var cn = DatabaseFunctions.OpenNewDatabaseConnection())
            {
                using (var cmd = new SqlCommand(queryText, cn))
                {
                    cmd.Parameters.AddWithValue("@key", settingName);
                    // ExecuteScalar returns null when the procedure yields no rows and
                    // DBNull.Value when the first column is NULL; the properties below treat both
                    // as not configured.
                    returnValue = cmd.ExecuteScalar();
                }
            }
            return returnValue;
        }

        /// <summary>
        /// Retrieves the specified number of days of compressed NetFlow data to retain.
        /// </summary>
        /// <returns>Returns the number of days of compressed NetFlow data to retain</returns>
        public static TimeSpan CompressedDataRetainPeriod
        {
            get
            {
                var retainInDays = GetSettingValue("RetainCompressedDataInDays");
                // Example: a stored value of 30 gives 30 days, and a missing or NULL value gives
                // 60. Convert.ToInt16 throws OverflowException above 32767 and FormatException for
                // non-numeric text.
                return retainInDays != null && retainInDays != DBNull.Value ? TimeSpan.FromDays(Convert.ToInt16(retainInDays)) : TimeSpan.FromDays(60);
            }
        }

        internal static void UpdateDatabaseMaintenanceStats(string keyName)
        {

            // Only an existing row for the operation is stamped. If no row has that Operation
            // name, the UPDATE affects nothing and GetLastExecutionTime never reports it.
            // GetDate() uses the database server's clock, while callers compare the result against
            // DateTime.Now on this machine.
            const string queryText = @"Update NetFlowDataBaseMaintenanceStatistic 
                 Set LastExecuted = GetDate() 
                 Where Operation=@OpName";

            using (var cmd = SqlHelper.GetTextCommand(queryText))
            {
                cmd.Parameters.AddWithValue("@OpName", keyName);
                SqlHelper.ExecuteNonQuery(cmd);
            }
        }

        /// <summary>
        /// Retrieves the specified number of minutes to bail out of a daily database maintenance
        /// </summary>
        /// <returns>Returns the number of minutes to bail out of a database maintenance</returns>
        public static int DatabaseMaintenanceFlowCorrelationMinutesBeforeBailout
        {
            get
            {
                var timeElapsed = GetSettingValue("DatabaseMaintenanceMinutesBeforeBailout");
                // Defaults to 15 minutes. A stored 0 reaches DeleteExpired as the value that
                // disables the time limit.
                return timeElapsed != null && timeElapsed != DBNull.Value ? Convert.ToInt32(timeElapsed) : 15;
            }
        }

        /// <summary>
        /// Retrieves the specified number of records to clean up by one step
        /// </summary>
        /// <returns>Returns the number of records to clean up by one step</returns>
        public static int DatabaseMaintenanceFlowCorrelationCleanUpRecordCountByOneStep
        {
            get
            {
                var recordCountByOneStep = GetSettingValue("DatabaseMaintenanceCleanUpRecordCountByOneStep");
                // Defaults to 1000 records. The value is passed unchanged to
                // swsp_RemoveExpiredFlows as @FlowDeleteCount on every batch.
                return recordCountByOneStep != null && recordCountByOneStep != DBNull.Value ? Convert.ToInt32(recordCountByOneStep) : 1000;
            }
        }
    }
}
