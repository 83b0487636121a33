/*
 * Runs SQL Server UPDATE STATISTICS on a named table, either directly or queued on a work-item
 * group taken from a smart thread pool. Init must run first to create that group; until then
 * UpdateStatisticsAsync only logs a warning and the update is dropped. Both paths end in
 * UpdateStatistics, which opens its own connection and logs failures instead of throwing them.
 */
using System;
using Amib.Threading;
using ValteMex.Logging;
using ValteMex.Orion.NetFlow.Interfaces;
using ValteMex.Orion.Common;

namespace ValteMex.Orion.NetFlow
{
    internal static class DbStatisticsHelper
    {
        private static Log log = new Log();
        private static IWorkItemsGroup statisticsUpdateThreadGroup;

        public static void Init(ISmartThreadPool smartThreadPool)
        {
            // The argument is the group's concurrency, so at most two statistics updates run at
            // once and later ones wait in the queue.
            statisticsUpdateThreadGroup = smartThreadPool.CreateWorkItemsGroup(2);
        }

        public static void UpdateStatisticsAsync(string tableName, TimeSpan commandTimeout)
        {
            if (statisticsUpdateThreadGroup != null)
            {
                log.InfoFormat(
                    "Adding async statistics update to thread pool for table: '{0}'",
                    tableName);

                statisticsUpdateThreadGroup.QueueWorkItem(
                    new Amib.Threading.Action<string, TimeSpan>(UpdateStatistics), tableName, commandTimeout);
            }
            else
            {
                log.WarnFormat(
                    "Can't add async statistics update to thread pool for table: '{0}' because thread pool is null.",
                    tableName);
            }
        }

        public static void UpdateStatistics(string tableName, TimeSpan commandTimeout)
        {
            log.InfoFormat("Updating statistics for table: '{0}' with command timeout: {1}", tableName, commandTimeout);
            DateTime start = DateTime.Now;

            // Closing brackets are doubled so the whole name stays inside one bracketed
            // identifier, e.g. a]b becomes [a]]b]; a null name yields empty brackets.
            string sql = string.Format("UPDATE STATISTICS [{0}]", (tableName ?? string.Empty).Replace("]", "]]"));

            try
            {
                using (var conn = DatabaseFunctions.OpenNewDatabaseConnection())
                using (var cmd = new System.Data.SqlClient.SqlCommand(sql, conn))
                {
                    // TotalSeconds is rounded to whole seconds, e.g. 2.5 minutes gives 150; in
                    // ADO.NET a value of zero means no time limit.
                    cmd.CommandTimeout = Convert.ToInt32(commandTimeout.TotalSeconds);
                    cmd.ExecuteNonQuery();
                }
                log.InfoFormat("Statistics for table: '{0}' were updated succesfully in: {1} ms.", tableName, ((DateTime.Now - start).TotalMilliseconds));
            }
            catch (Exception ex)
            {
                log.ErrorFormat(
                    "Error while updating statistics for table: '{0}': {1}",
                    tableName,
                    ex.Message);
            }
        }
    }
}
