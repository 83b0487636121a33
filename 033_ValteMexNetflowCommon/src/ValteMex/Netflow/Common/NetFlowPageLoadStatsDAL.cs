using System;
using System.Threading;
using ValteMex.Logging;
using ValteMex.Orion.Common;

namespace ValteMex.Netflow.Common
{
    /// <summary>
    /// Load times of the NetFlow web pages, kept in the NetFlowPageLoadStats table for diagnostics.
    /// </summary>
    public static class NetFlowPageLoadStatsDAL
    {
        private static readonly Log _log = new Log();

        /// <summary>How the page was measured: rendered at once, or completed by its asynchronous resources.</summary>
        public enum StatType
        {
            Inline = 0,
            AjaxPageLoad = 1
        }

        /// <summary>
        /// Writes one statistic on a pool thread, so the page does not wait for the database; a failure is only logged.
        /// </summary>
        public static void LogPageLoadStatisticAsync(DateTime time, string pageUrl, string pageTitle, StatType statType, double loadTimeMs)
        {
            ThreadPool.QueueUserWorkItem(state =>
            {
                try
                {
                    using (var command = SqlHelper.GetTextCommand(
                        "INSERT INTO NetFlowPageLoadStats (Time, PageUrl, PageTitle, StatType, LoadTimeMs) VALUES (@Time, @PageUrl, @PageTitle, @StatType, @LoadTimeMs)"))
                    {
                        command.Parameters.AddWithValue("@Time", time);
                        command.Parameters.AddWithValue("@PageUrl", (object)pageUrl ?? DBNull.Value);
                        command.Parameters.AddWithValue("@PageTitle", (object)pageTitle ?? DBNull.Value);
                        command.Parameters.AddWithValue("@StatType", (int)statType);
                        command.Parameters.AddWithValue("@LoadTimeMs", loadTimeMs);
                        SqlHelper.ExecuteNonQuery(command);
                    }
                }
                catch (Exception ex)
                {
                    _log.Warn("Page load statistic was not stored.", ex);
                }
            });
        }

        /// <summary>
        /// Deletes all but the newest <paramref name="keepTopCount"/> statistics.
        /// </summary>
        public static void DeleteOldPageLoadStats(int keepTopCount)
        {
            using (var command = SqlHelper.GetTextCommand(
                "DELETE s FROM NetFlowPageLoadStats s WHERE s.Time < (SELECT MIN(t.Time) FROM (SELECT TOP (@KeepTopCount) Time FROM NetFlowPageLoadStats ORDER BY Time DESC) t)"))
            {
                command.Parameters.AddWithValue("@KeepTopCount", keepTopCount);
                SqlHelper.ExecuteNonQuery(command);
            }
        }
    }
}
