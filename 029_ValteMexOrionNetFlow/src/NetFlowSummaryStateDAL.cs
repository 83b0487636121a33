using System.Data.SqlClient;
using ValteMex.Orion.Common;

namespace ValteMex.Orion.NetFlow
{
    /// <summary>
    /// How far each summary collapse has got: the NetFlowSummaryState table, one row (SummaryType,
    /// LastIntervalProcessed) per <see cref="SummaryType"/>.
    /// </summary>
    internal class NetFlowSummaryStateDAL
    {
        /// <summary>Adds the row of every summary type that has none, starting at the current interval.</summary>
        public void InitializeNetFlowSummaryState()
        {
            foreach (SummaryType type in new[] { SummaryType.Hourly, SummaryType.Daily })
            {
                using (SqlCommand cmd = SqlHelper.GetTextCommand(
                    "IF NOT EXISTS (SELECT 1 FROM NetFlowSummaryState WHERE SummaryType = @SummaryType) " +
                    "INSERT INTO NetFlowSummaryState (SummaryType, LastIntervalProcessed) VALUES (@SummaryType, @Interval)"))
                {
                    cmd.Parameters.AddWithValue("@SummaryType", (int)type);
                    cmd.Parameters.AddWithValue("@Interval", Interval.FromDateTime(System.DateTime.Now));
                    SqlHelper.ExecuteNonQuery(cmd);
                }
            }
        }

        public int GetLastIntervalProcessed(SummaryType type)
        {
            using (SqlCommand cmd = SqlHelper.GetTextCommand("SELECT LastIntervalProcessed FROM NetFlowSummaryState WHERE SummaryType = @SummaryType"))
            {
                cmd.Parameters.AddWithValue("@SummaryType", (int)type);
                object value = SqlHelper.ExecuteScalar(cmd);
                return value == null || value == System.DBNull.Value ? 0 : System.Convert.ToInt32(value);
            }
        }

        /// <summary>Stores the progress on the caller's connection and transaction.</summary>
        public void UpdateLastIntervalProcessed(SummaryType type, int lastIntervalProcessed, SqlConnection connection, SqlTransaction transaction)
        {
            using (var cmd = new SqlCommand("UPDATE NetFlowSummaryState SET LastIntervalProcessed = @Interval WHERE SummaryType = @SummaryType", connection, transaction))
            {
                cmd.Parameters.AddWithValue("@Interval", lastIntervalProcessed);
                cmd.Parameters.AddWithValue("@SummaryType", (int)type);
                cmd.ExecuteNonQuery();
            }
        }
    }
}
