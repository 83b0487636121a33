/*
 * Data access for flow detail tables kept per node and per interval in SQL Server, each named
 * NetFlowDetail_{node}_{interval}. Creating, dropping, collapsing and view updates are handed to
 * stored procedures that take a node ID and interval bounds. Rows are bulk-copied into the table
 * name that CreateDetailTable builds. The three enumeration properties are lazy iterators, so
 * their database calls happen only when a caller starts enumerating, and the command and reader
 * stay open until enumeration ends.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Data;
using System;
using ValteMex.Netflow.Strings;
using ValteMex.Orion.Common;
using ValteMex.Orion.Core.Common;
using ValteMex.Logging;
using System.Data.SqlClient;

namespace ValteMex.Orion.NetFlow
{
    class NetFlowDetailDAL : INetFlowDetailDAL
    {
        static readonly Log _log = new Log();

        static readonly Semaphore _updateViewSemaphore = new Semaphore(2, 2);
        static readonly object _updateViewLock = new object();

        public void CreateDetailTable(int nodeID, int interval)
        {
            Stopwatch sw = new Stopwatch();
            sw.Start();
            const string sql = "EXEC dbo.swsp_NetFlowCreateDetailTable @NodeID, @NodeTable, @IndexCreate";
            using(SqlCommand cmd = SqlHelper.GetTextCommand(sql))
            {
                cmd.Parameters.AddWithValue("@NodeID", nodeID);
                // The table name is built here via GetTableName and passed as a parameter next to
                // the node ID, so the procedure and InsertFlows agree on the same name.
                cmd.Parameters.AddWithValue("@NodeTable", GetTableName(nodeID, interval));
                cmd.Parameters.AddWithValue("@IndexCreate", 1);
                SqlHelper.ExecuteNonQuery(cmd);
            }

            sw.Stop();
            _log.InfoFormat("Created {0} table in {1} ms", GetTableName(nodeID, interval), sw.ElapsedMilliseconds);
        }

        public void DropDetailTables(int nodeID, int maxTablesToDrop, int intervalAndOlder)
        {
            Stopwatch sw = new Stopwatch();
            sw.Start();
            const string sql =
                "EXEC dbo.swsp_NetFlowDropDetailTables @NodeID, @MaxTablesToDrop, @IntervalsOlderThan";
            using(SqlCommand cmd = SqlHelper.GetTextCommand(sql))
            {
                cmd.Parameters.AddWithValue("@NodeID", nodeID);
                cmd.Parameters.AddWithValue("@MaxTablesToDrop", maxTablesToDrop);
                cmd.Parameters.AddWithValue("@IntervalsOlderThan", intervalAndOlder);
                // The procedure's scalar result is read as a string listing dropped tables; null
                // or empty results are not logged.
                string res = (string) SqlHelper.ExecuteScalar(cmd);
                if(!string.IsNullOrEmpty(res))
                {
                    _log.InfoFormat("Tables dropped: {0}", res);
                }
            }

            sw.Stop();
            _log.InfoFormat("Dropped detail tables for {0} node {1} ms", nodeID, sw.ElapsedMilliseconds);
        }

        public int CollapseDetailTables(int nodeID, int maxTablesToCollapse, int highestInterval, int lowestInterval)
        {
            Stopwatch sw = new Stopwatch();
            sw.Start();
            const string sql =
                "EXEC dbo.swsp_NetFlowDetailCollapseQuery @NodeID, @MaxTablesToCollapse, @HighestInterval, @LowestInterval";

            using(SqlCommand cmd = SqlHelper.GetTextCommand(sql))
            {
                cmd.Parameters.AddWithValue("@NodeID", nodeID);
                cmd.Parameters.AddWithValue("@MaxTablesToCollapse", maxTablesToCollapse);
                cmd.Parameters.AddWithValue("@HighestInterval", highestInterval);
                cmd.Parameters.AddWithValue("@LowestInterval", lowestInterval);
                // The scalar is treated as the inserted row count; Convert.ToInt32 turns a null
                // scalar into 0.
                int rowsInserted = Convert.ToInt32(SqlHelper.ExecuteScalar(cmd));
                _log.InfoFormat("{0} rows added to NetFlowSummary1 from detail tables with node ID of {1}", rowsInserted,
                                nodeID);

                // Timing stops inside the using block so the method can return from there; the
                // command is still disposed as the return leaves the block.
                sw.Stop();
                _log.InfoFormat("Collapsed  detail tables for {0} node {1} ms", nodeID, sw.ElapsedMilliseconds);
                return rowsInserted;
            }
        }

        public void UpdateDetailTableView(int nodeID, int ignoreIntervalsOlderThan)
        {
            const string sql = "EXEC dbo.swsp_NetFlowUpdateDetailView @NodeID, @IgnoreIntervalsOlderThan";
            using(SqlCommand cmd = SqlHelper.GetTextCommand(sql))
            {
                cmd.Parameters.AddWithValue("@NodeID", nodeID);
                cmd.Parameters.AddWithValue("@IgnoreIntervalsOlderThan", ignoreIntervalsOlderThan);
                SqlHelper.ExecuteNonQuery(cmd);
            }
        }

        /// <summary>
        /// Each row yields column 0 as the key and column 1 as the value, both read as int, so a
        /// column of another type throws during enumeration rather than when the property is read.
        /// </summary>
        public IEnumerable<KeyValuePair<int, int>> GetDetailTablesCount
        {
            get
            {
                // Because this getter is an iterator, the command and reader are created on the
                // first MoveNext, not on property access, and are disposed when the foreach ends
                // or the enumerator is disposed.
                using(var command = SqlHelper.GetStoredProcCommand("swsp_NetFlowGetDetailTablesCount"))
                using(var reader = SqlHelper.ExecuteReader(command))
                {
                    while(reader.Read())
                    {
                        yield return new KeyValuePair<int, int>(reader.GetInt32(0), reader.GetInt32(1));
                    }
                }
            }
        }

        public IEnumerable<int> NodesOfDetailTables
        {
            get
            {
                using(var command = SqlHelper.GetStoredProcCommand("swsp_NetFlowEnumerateNodesOfDetailTables"))
                using(var reader = SqlHelper.ExecuteReader(command))
                {
                    while(reader.Read())
                    {
                        // Only the first column is read; any further columns in the result are
                        // ignored.
                        yield return reader.GetInt32(0);
                    }
                }
            }
        }

        public IEnumerable<DetailTableInfo> DetailTables
        {
            get
            {
                const string commandText = "EXEC dbo.swsp_NetFlowEnumerateDetailTables";
                using(var reader = SqlHelper.ExecuteReader(commandText))
                {
                    while(reader.Read())
                    {
                        // Columns are read by position, 0 table name, 1 node ID, 2 interval, so
                        // the procedure's column order must match this.
                        DetailTableInfo tableInfo = new DetailTableInfo
                                                        {
                                                            TableName = reader.GetString(0),
                                                            NodeID = reader.GetInt32(1),
                                                            Interval = reader.GetInt32(2)
                                                        };
                        yield return tableInfo;
                    }
                }
            }
        }

        public void InsertFlows(int nodeID, int interval, IDataReader reader)
        {
            // The null check runs before any bulk copy starts.
            if (reader == null) throw new ArgumentNullException("reader");

            SqlHelperExtensions.ExecuteBulkCopy(GetTableName(nodeID, interval), reader);
        }

        /// <summary>
        /// Builds the shared table name, e.g. node 5 and interval 120 give NetFlowDetail_5_120.
        /// </summary>
        private static string GetTableName(int nodeID, int interval)
        {
            return string.Format("NetFlowDetail_{0}_{1}", nodeID, interval);
        }
    }
}
