/*
 * Sends a receiver's monitored and unmonitored PDU counts to one stored procedure call.
 * AddWithValue infers each parameter's SQL type from the string and int arguments. The procedure's
 * result is not read.
 */
using System.Data.SqlClient;
using ValteMex.Orion.Common;

namespace ValteMex.Orion.NetFlow
{
    static class StatsDAL
    {
        public static void UpdateReceiverStats(string receiverID, int monitoredStats, int unMonitoredStats)
        {
            using (SqlCommand command = SqlHelper.GetStoredProcCommand("dbo.swsp_NetFlowUnmonitoredPortStatsUpdReceiverStats"))
            {
                command.Parameters.AddWithValue("@ReceiverID", receiverID);
                command.Parameters.AddWithValue("@MonitoredPDUs", monitoredStats);
                command.Parameters.AddWithValue("@UnmonitoredPDUs", unMonitoredStats);
                SqlHelper.ExecuteNonQuery(command);
            }
        }
    }
}
