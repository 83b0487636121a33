/*
 * Maintains the NetFlowSummary1 to NetFlowSummary3 tables through SqlHelper. It deletes flows in
 * an interval range in portions, finds the next interval after a processed one, and collapses rows
 * from one level into the next. Public methods take a collapse level and turn it into a table name
 * with GetTableName, which rejects anything outside 1 to 3. Deletes and collapses run on the
 * caller's connection and transaction.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using ValteMex.Logging;
using ValteMex.Orion.Common;

namespace ValteMex.Orion.NetFlow
{
    internal class NetFlowSummaryDAL
    {
        private static readonly Log log = new Log();

        public int DeleteFlowsByIntervalRange(int collapseLevel, int startInterval, int endInterval, SqlConnection connection, SqlTransaction transaction)
        {
            return DeleteFlowsByIntervalRange(GetTableName(collapseLevel), startInterval, endInterval, connection, transaction);
        }

        /// <summary>
        /// Only three literal names can result, and GetNextOldestInterval formats this result
        /// directly into SQL text.
        /// </summary>
        public static string GetTableName(int collapseLevel)
        {
            switch(collapseLevel)
            {
                case 1:
                case 2:
                case 3:
                    return "NetFlowSummary" + collapseLevel;
                default:
                    throw new ArgumentOutOfRangeException("collapseLevel", collapseLevel, "Collapse level must be between 1 and 3");
            }
        }

        /// <summary>
        /// Calls the stored procedure repeatedly, each call returning how many rows it deleted. It
        /// stops when a call deletes none, deletes fewer than a full portion, or shutdown starts.
        /// Example with a portion of 10000: calls return 10000, 10000 and 3200, so it stops after
        /// the third with 23200. With a portion of 0 the condition cannot hold, so it runs once.
        /// </summary>
        protected static int DeleteFlowsByIntervalRange(string sourceTable, int startInterval, int endInterval, SqlConnection connection, SqlTransaction transaction)
        {
            int deletedRowCount = 0;
            using (SqlCommand command = SqlHelper.GetStoredProcCommand("swsp_DeleteFlowsByIntervalRange"))
            {
                int sqlPortion = Settings.DatabaseDefaultTransactionPortion;
                if (sqlPortion < 0)
                {
                    throw new ArgumentOutOfRangeException("Portion can't be less than zero");
                }

                command.Parameters.AddWithValue("@TableName", sourceTable);
                command.Parameters.AddWithValue("@StartInterval", startInterval);
                command.Parameters.AddWithValue("@EndInterval", endInterval);
                command.Parameters.AddWithValue("@PortionSize", sqlPortion);

                log.InfoFormat("Deleting rows from {0}", sourceTable);
                int currentRowCount = 0;
                do
                {
                    currentRowCount = (int)SqlHelper.ExecuteScalar(command, connection, transaction);
                    deletedRowCount += currentRowCount;
                }
                while (currentRowCount > 0 && currentRowCount == sqlPortion && !AppContext.IsShuttingDown);
                log.InfoFormat("{0} rows deleted from {1}", deletedRowCount, sourceTable);
                return deletedRowCount;
            }
        }

        public int GetNextOldestInterval(int collapseLevel, int lastProcessed, SqlConnection connection)
        {
            // Finds the smallest StartTime later than the time for interval lastProcessed + 1,
            // then converts it back to an interval index with dbo.GetIntervalIndex.
            const string sql = @"SELECT dbo.GetIntervalIndex(MIN(StartTime), 15) FROM {0} WHERE StartTime>@LastProcessed";
            string SQL = string.Format(sql, GetTableName(collapseLevel));

            using (SqlCommand command = SqlHelper.GetTextCommand(SQL))
            {
                command.Parameters.AddWithValue("LastProcessed", Interval.FromInterval(lastProcessed + 1));

                object countObj = SqlHelper.ExecuteScalar(command, connection);

                // A result that is not an int, such as a database NULL when no row matches, yields
                // int.MaxValue.
                if (countObj is int) return (int)countObj;
                return int.MaxValue;
            }
        }

        public int CollapseFlows(int startInterval, int endInterval, int sourceLevel, SqlConnection connection, SqlTransaction transaction)
        {
            // The destination is one level above the source, so only source levels 1 and 2 work;
            // level 3 fails in GetTableName(4).
            return CollapseFlows(startInterval, endInterval, GetTableName(sourceLevel), GetTableName(sourceLevel + 1), connection, transaction);
        }

        private static int CollapseFlows(int startInterval, int endInterval, string sourceTable, string destinationTable, SqlConnection connection, SqlTransaction transaction)
        {
            using (SqlCommand command = SqlHelper.GetStoredProcCommand("swsp_NetFlowSummaryCollapseQuery"))
            {
                command.Parameters.Add("@SourceTable", SqlDbType.VarChar, 30).Value = sourceTable;
                command.Parameters.Add("@DestinationTable", SqlDbType.VarChar, 30).Value = destinationTable;
                command.Parameters.Add("@StartInterval", SqlDbType.Int).Value = startInterval;
                command.Parameters.Add("@EndInterval", SqlDbType.Int).Value = endInterval;
                // The start of the range is passed again as the resulting interval.
                command.Parameters.Add("@ResultingInterval", SqlDbType.Int).Value = startInterval;

                int rowCount = SqlHelper.ExecuteNonQuery(command, connection, transaction);

                log.InfoFormat("{0} rows added to {1}", rowCount, destinationTable);
                return rowCount;
            }
        }
    }
}
