/*
 * Reads and records when the "GroomLevel3" maintenance operation last ran, using the
 * NetFlowDataBaseMaintenanceStatistic table. GetNextGroomingTime turns that timestamp into a delay
 * in minutes before the next grooming. UpdateGroomingStats stamps the current database time after
 * a run, so a run recorded today pushes the next one to midnight.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using ValteMex.Logging;
using ValteMex.Orion.Common;

namespace ValteMex.Orion.NetFlow.DAL
{
    internal class CollapserDAL
    {
        internal static double GetNextGroomingTime()
        {
            // Default delay used when no row exists for the operation or its last run was on an
            // earlier day.
            double minutesUntillNextGroomingTime = 15;//move grooming by 15 minutes if today we already run
            string sql = @"Select LastExecuted
                           From NetFlowDataBaseMaintenanceStatistic WITH (NOLOCK) WHERE Operation=@opName";
            using (SqlCommand cmd = SqlHelper.GetTextCommand(sql))
            {
                cmd.Parameters.AddWithValue("@opName", "GroomLevel3");
                using (var reader = SqlHelper.ExecuteReader(cmd))
                {
                    if (reader.Read())
                    {
                        DateTime lastExecuted = reader.GetDateTime(0);
                        // A run already recorded today waits until local midnight; for example, at
                        // 22:30 the result is 90 minutes.
                        if (lastExecuted.Date == DateTime.Today)
                            minutesUntillNextGroomingTime = (DateTime.Today.AddDays(1) - DateTime.Now).TotalMinutes;
                    }
                }
            }
            return minutesUntillNextGroomingTime;
        }
        internal static void UpdateGroomingStats()
        {
            // Upsert keyed by operation name: the existing row's LastExecuted is updated, or a new
            // row is inserted, both using the SQL server's GetDate().
            string sql = @"IF EXISTS (SELECT 1 FROM NetFlowDataBaseMaintenanceStatistic WITH (NOLOCK) WHERE Operation=@OpName)
                 UPDATE NetFlowDataBaseMaintenanceStatistic 
                 Set LastExecuted = GetDate() 
                 Where Operation=@OpName
                 ELSE
                 INSERT NetFlowDataBaseMaintenanceStatistic(Operation, LastExecuted)
                 VALUES (@OpName, GetDate())";

            using (SqlCommand cmd = SqlHelper.GetTextCommand(sql))
            {
                cmd.Parameters.AddWithValue("@OpName", "GroomLevel3");
                SqlHelper.ExecuteNonQuery(cmd);

            }
        }
    }
}
