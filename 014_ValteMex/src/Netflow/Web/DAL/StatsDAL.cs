/*
 * Reads per-receiver counts of monitored and unmonitored PDUs from the NetFlowUnmonitoredPortStats
 * table, and resets the recorded run time of the unmonitored port cleanup in the maintenance
 * statistics table. Both methods are static, build a text command through SqlHelper and dispose
 * the command and the reader with using blocks.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using ValteMex.Netflow.Web.UI;
using ValteMex.Orion.Common;

namespace ValteMex.Netflow.Web.DAL
{
    public class StatsDAL
    {
        public static IList<UnmonitoredPortStruct> GetUnmonitoredPortStats()
        {
            IList<UnmonitoredPortStruct> stats = new List<UnmonitoredPortStruct>();

            // There is no WHERE clause, so each row in the table becomes one
            // UnmonitoredPortStruct. An empty table gives an empty list, not null.
            string sSql = @"SELECT ReceiverID, MonitoredPDUCount, UnmonitoredPDUCount, LastUpdate
                            FROM [dbo].[NetFlowUnmonitoredPortStats]";

            using(SqlCommand cmd = SqlHelper.GetTextCommand(sSql))
            {
                using (System.Data.IDataReader rdr = SqlHelper.ExecuteReader(cmd))
                {
                    while (rdr.Read())
                    {
                        // Columns are read by name, so the SELECT list and these column names must
                        // change together.
                        UnmonitoredPortStruct ups = new UnmonitoredPortStruct(DatabaseFunctions.GetString(rdr, "ReceiverID"), 
                                                                            DatabaseFunctions.GetInt32(rdr, "MonitoredPDUCount"), 
                                                                            DatabaseFunctions.GetInt32(rdr, "UnmonitoredPDUCount"),
                                                                            DatabaseFunctions.GetDateTime(rdr, "LastUpdate"));
                        stats.Add(ups);
                    }
                }
            }

            return stats;
        }

        public static void RemoveAllUnmonitoredPortData()
        {   
            // Deletes no rows itself. It sets LastExecuted to 1 January 1900, parsed with CONVERT
            // style 104 (dd.mm.yyyy), on the row whose Operation equals the parameter.
            string sSql = @"UPDATE NetFlowDataBaseMaintenanceStatistic Set LastExecuted = CONVERT(datetime,'01.01.1900',104) 
                                Where Operation=@OpName";
            using(SqlCommand cmd = SqlHelper.GetTextCommand(sSql))
            {
                // This text must match the stored Operation value. If no row matches, the update
                // simply changes zero rows.
                cmd.Parameters.AddWithValue("@OpName", "Unmonitored port data cleanup");
                SqlHelper.ExecuteNonQuery(cmd);
            }
        }
    }
}
