/*
 * Writes DNS resolution results and endpoint activity for flow correlation to SQL Server. Single
 * hosts go through stored procedures, while lists go through SqlBulkCopy. InsertHosts bulk-loads
 * straight into NetFlowResolvedAddress. UpdateHosts and UpdateActiveEndpoints first stage rows in
 * a session temp table and then apply them with one SQL batch, so each of those methods keeps a
 * single connection open from table creation to drop. CheckExpired hands a cutoff time to a stored
 * procedure, and bulk loads that run past SqlHelper.LongRunningQueryTime are logged as warnings.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using ValteMex.Logging;
using ValteMex.Orion.Common;

namespace ValteMex.Orion.NetFlow
{
    /// <summary>
    /// Database access to flow correlation data.
    /// </summary>
    internal class FlowCorrelationDAL : IFlowCorrelationDAL
    {
        /// <summary>
        /// Shared by every instance; the IsDebugEnabled and IsWarnEnabled checks below skip
        /// formatting and timing work when those levels are off.
        /// </summary>
        private static readonly Log _log = new Log();

        #region IFlowCorrelationDAL Members

        /// <summary>
        /// Bulk inserts active endpoints into the endpoints table.
        /// </summary>
        /// <param name="reader">Source of the endpoint rows</param>
        /// <param name="fireTrigger">Whether the table triggers are fired</param>
        public void InsertActiveEndpoints(IDataReader reader, bool fireTrigger)
        {
            // FireTriggers is passed only when fireTrigger is true; with
            // SqlBulkCopyOptions.Default, SQL Server does not fire insert triggers on the
            // destination table for the bulk load.
            SqlHelperExtensions.ExecuteBulkCopy("NetFlowEndPoints", reader,
                fireTrigger ? SqlBulkCopyOptions.FireTriggers : SqlBulkCopyOptions.Default);
        }

        /// <summary>
        /// Refreshes the latest flow reference of the given endpoints.
        /// </summary>
        /// <param name="reader">Source of the endpoint addresses</param>
        public void UpdateActiveEndpoints(IDataReader reader)
        {
            // The temp table has one bigint column, and the bulk copy below sets no column
            // mappings, so it maps by ordinal: the reader's first column must carry IPAddressSort
            // values.
            string sql = @"CREATE TABLE #tmpUpdateActiveEndpoints( [IPAddressSort] [bigint] NOT NULL)";
            // All three steps must run on this one connection, because a #temp table is visible
            // only to the session that created it.
            using (SqlConnection conn = DatabaseFunctions.OpenNewDatabaseConnection())
            {
                using (SqlCommand cmd = new SqlCommand(sql))
                {
                    SqlHelper.ExecuteNonQuery(cmd, conn);
                }

                using (SqlBulkCopy bulkCopy = new SqlBulkCopy(conn, SqlBulkCopyOptions.TableLock, null))
                {
                    bulkCopy.DestinationTableName = "#tmpUpdateActiveEndpoints";
                    // Zero means no timeout, so large endpoint lists are never cut off by the bulk
                    // copy.
                    bulkCopy.BulkCopyTimeout = 0;
                    bulkCopy.WriteToServer(reader);
                }

                // Every NetFlowEndpoints row whose IPAddressSort appears in the staged set gets
                // the server's current time; an address staged twice just matches again. The temp
                // table is dropped in the same batch.
                sql = @"
UPDATE NetFlowEndpoints
    SET LatestFlowReference = getdate()
    FROM #tmpUpdateActiveEndpoints 
    WHERE #tmpUpdateActiveEndpoints.IPAddressSort = NetFlowEndpoints.IPAddressSort;

DROP TABLE #tmpUpdateActiveEndpoints";
                
                using (SqlCommand cmd = new SqlCommand(sql))
                {
                    // Zero removes the command timeout for the join update.
                    cmd.CommandTimeout = 0;
                    SqlHelper.ExecuteNonQuery(cmd, conn);
                }
            }
        }

        /// <summary>
        /// Inserts data to FlowCorrelation table.
        /// </summary>
        /// <param name="dnsObject"></param>
        public void UpdateHost(DNSObject dnsObject)
        {
            // Sends the same six DNSObject fields as InsertHost, with the same varchar sizes as
            // the staging columns in UpdateHosts.
            using (SqlCommand cmd = SqlHelper.GetStoredProcCommand("dbo.swsp_FlowCorrelationUpd"))
            {
                cmd.Parameters.Add("@IPAddressSort", SqlDbType.BigInt).Value = dnsObject.IPAddressSort;
                cmd.Parameters.Add("@Hostname", SqlDbType.VarChar, 200).Value = dnsObject.Hostname;
                cmd.Parameters.Add("@CacheExpiration", SqlDbType.DateTime).Value = dnsObject.CacheExpiration;
                cmd.Parameters.Add("@CacheDelete", SqlDbType.DateTime).Value = dnsObject.CacheDelete;
                cmd.Parameters.Add("@Domain", SqlDbType.VarChar, 200).Value = dnsObject.Domain;
                cmd.Parameters.Add("@FullHostname", SqlDbType.VarChar, 220).Value = dnsObject.FullHostname;

                SqlHelper.ExecuteNonQuery(cmd);
                // CountryCode and Country appear only in this log line and are not sent to the
                // database.
                if (_log.IsDebugEnabled)
                    _log.DebugFormat("UpdateFlowCorrelation UPDATED IPAddress={0} Hostname={1} Domain={2}[Code]Country=[{3}]{4} FullHostname={5}Expiration={6} Delete={7}",
                                                        dnsObject.IPAddress,
                                                        dnsObject.Hostname,
                                                        dnsObject.Domain,
                                                        dnsObject.CountryCode,
                                                        dnsObject.Country,
                                                        dnsObject.FullHostname,
                                                        dnsObject.CacheExpiration, dnsObject.CacheDelete);
            }
        }

        /// <summary>
        /// Inserts data to the FlowCorrelation table.
        /// </summary>
        /// <param name="dnsObject"></param>
        public void InsertHost(DNSObject dnsObject)
        {
            using (SqlCommand cmd = SqlHelper.GetStoredProcCommand("dbo.swsp_FlowCorrelationPostInsert"))
            {
                cmd.Parameters.Add("@IPAddressSort", SqlDbType.BigInt).Value = dnsObject.IPAddressSort;
                cmd.Parameters.Add("@Hostname", SqlDbType.VarChar, 200).Value = dnsObject.Hostname;
                cmd.Parameters.Add("@CacheExpiration", SqlDbType.DateTime).Value = dnsObject.CacheExpiration;
                cmd.Parameters.Add("@CacheDelete", SqlDbType.DateTime).Value = dnsObject.CacheDelete;
                cmd.Parameters.Add("@Domain", SqlDbType.VarChar, 200).Value = dnsObject.Domain;
                cmd.Parameters.Add("@FullHostname", SqlDbType.VarChar, 220).Value = dnsObject.FullHostname;

                SqlHelper.ExecuteNonQuery(cmd);

                if (_log.IsDebugEnabled)
                    _log.DebugFormat("FlowCorrelationPost INSERTED IPAddress={0} Hostname={1} Domain={2}[Code]Country=[{3}]{4} FullHostname={5}Expiration={6} Delete={7}",
                                                        dnsObject.IPAddress,
                                                        dnsObject.Hostname,
                                                        dnsObject.Domain,
                                                        dnsObject.CountryCode,
                                                        dnsObject.Country,
                                                        dnsObject.FullHostname,
                                                        dnsObject.CacheExpiration, dnsObject.CacheDelete);
            }
        }

        /// <summary>
        /// Updates all hosts in list
        /// </summary>
        public void UpdateHosts(IList<DNSObject> dnsObjects)
        {
            // nothing to do here
            if (dnsObjects.Count == 0)
                return;

            // The unique clustered index WITH IGNORE_DUP_KEY drops repeated IPAddressSort values
            // with a warning instead of failing the load. For example, if the list holds two
            // objects for one address, only the first row to arrive is kept. COLLATE
            // database_default gives the text columns the current database's collation instead of
            // tempdb's.
            string createTemp = @"CREATE TABLE #tmpHostsToUpdate(
	                [IPAddressSort] [bigint] NOT NULL ,
	                [Hostname] [varchar] (200) COLLATE database_default NULL ,
	                [CacheExpiration] [datetime] NULL ,
  	                [CacheDelete] [datetime] NULL,
	                [FullHostname] [varchar] (220) COLLATE database_default NULL ,
	                [Domain] [varchar] (200) COLLATE database_default NULL
                )

                CREATE UNIQUE CLUSTERED INDEX [PK_#tmpHostsToUpdate] ON [#tmpHostsToUpdate] ([IPAddressSort] ASC) 
                WITH IGNORE_DUP_KEY";

            // One connection for create, bulk copy and merge, since the #tmpHostsToUpdate table
            // only exists within this session.
            using (SqlConnection conn = DatabaseFunctions.OpenNewDatabaseConnection())
            {
                using (SqlCommand cmd = new SqlCommand(createTemp, conn))
                {
                    cmd.ExecuteNonQuery();
                }

                // copy data to temporary table
                using (EnumerableDataReader<DNSObject> reader = new EnumerableDataReader<DNSObject>(PropertyAccessors.DNSObjectPropertyAccessor.Default, dnsObjects))
                {
                    // No column mappings are set, so columns map by ordinal. The reader built from
                    // DNSObjectPropertyAccessor must therefore yield IPAddressSort, Hostname,
                    // CacheExpiration, CacheDelete, FullHostname and Domain in that order.
                    using (SqlBulkCopy bulkCopy = new SqlBulkCopy(conn))
                    {
                        bulkCopy.DestinationTableName = "#tmpHostsToUpdate";
                        bulkCopy.BulkCopyTimeout = 0;

                        bulkCopy.WriteToServer(reader);
                    }
                }

                // One batch updates matching rows in NetFlowResolvedAddress and, only if the table
                // exists, in FlowCorrelationPostDNS_Old. It then inserts the staged rows that have
                // no IPAddressSort match in dbo.FlowCorrelationPostDNS, and finally drops the temp
                // table.
                string merge = @"
UPDATE NetFlowResolvedAddress
	SET  Hostname = #tmpHostsToUpdate.Hostname, 
		CacheExpiration = #tmpHostsToUpdate.CacheExpiration, 
		CacheDelete = #tmpHostsToUpdate.CacheDelete, 
		Domain = #tmpHostsToUpdate.Domain, 
		FullHostname = #tmpHostsToUpdate.FullHostname
	FROM #tmpHostsToUpdate
	WHERE NetFlowResolvedAddress.IPAddressSort = #tmpHostsToUpdate.IPAddressSort

-- During upgrade period update also old flow correlation table
IF EXISTS (SELECT * FROM dbo.sysobjects WHERE id = OBJECT_ID(N'[dbo].[FlowCorrelationPostDNS_Old]') AND OBJECTPROPERTY(id, N'IsUserTable') = 1)
BEGIN
    UPDATE dbo.FlowCorrelationPostDNS_Old
	SET  Hostname = #tmpHostsToUpdate.Hostname, 
		CacheExpiration = #tmpHostsToUpdate.CacheExpiration, 
		CacheDelete = #tmpHostsToUpdate.CacheDelete, 
		Domain = #tmpHostsToUpdate.Domain, 
		FullHostname = #tmpHostsToUpdate.FullHostname
	FROM #tmpHostsToUpdate
	WHERE FlowCorrelationPostDNS_Old.IPAddressSort = #tmpHostsToUpdate.IPAddressSort
END

INSERT dbo.NetFlowResolvedAddress(IPAddressSort, Hostname, CacheExpiration, CacheDelete, FullHostname, Domain)
    SELECT IPAddressSort, Hostname, CacheExpiration, CacheDelete, FullHostname, Domain
    FROM #tmpHostsToUpdate 
    WHERE NOT EXISTS (SELECT 1 FROM dbo.FlowCorrelationPostDNS t1 where t1.IPAddressSort = #tmpHostsToUpdate.IPAddressSort)

DROP TABLE #tmpHostsToUpdate";
                
                // Unlike UpdateActiveEndpoints, no CommandTimeout is set, so the command's default
                // applies to the merge.
                using (SqlCommand cmd = new SqlCommand(merge))
                {
                    SqlHelper.ExecuteNonQuery(cmd, conn);
                    // The logged count is the input list size, not rows affected. Three objects
                    // with two sharing an address still log 3, though only two staged rows exist.
                    _log.InfoFormat("Updated {0} records in the NetFlowResolvedAddress table", dnsObjects.Count);
                }
            }
        }

        /// <summary>
        /// Inserts a list of dns objects
        /// </summary>
        /// <param name="dnsObjects"></param>
        public void InsertHosts(IList<DNSObject> dnsObjects)
        {
            // An empty list returns before any connection is opened.
            if (dnsObjects.Count == 0)
                return;

            using (EnumerableDataReader<DNSObject> reader = new EnumerableDataReader<DNSObject>(PropertyAccessors.DNSObjectPropertyAccessor.Default, dnsObjects))
            {
                using (SqlConnection conn = DatabaseFunctions.OpenNewDatabaseConnection())
                {
                    using (SqlBulkCopy bulkCopy = new SqlBulkCopy(conn))
                    {
                        // Unlike UpdateHosts, this load uses named column mappings, so the
                        // reader's column order does not matter but its column names must match.
                        InitializeResolvedAddressBulkCopy(bulkCopy);

                        // Built unconditionally because the same text is reused in the
                        // long-running-query warning.
                        string logstr = string.Format("SQL: Bulk loading {0} with {1} rows.", bulkCopy.DestinationTableName, dnsObjects.Count);
                        if (_log.IsDebugEnabled)
                            _log.Debug(logstr);

                        // Wall-clock timing around the bulk load only; connection opening is not
                        // included.
                        DateTime start = DateTime.Now;
                        bulkCopy.WriteToServer(reader);
                        LogLongRunningQuery(start, logstr);
                    }
                }
            }
        }

        /// <summary>
        /// Maps the six DNSObject columns to identically named NetFlowResolvedAddress columns. Once
        /// mappings exist, any reader column not listed here is not copied.
        /// </summary>
        private static void InitializeResolvedAddressBulkCopy(SqlBulkCopy bulkCopy)
        {
            bulkCopy.DestinationTableName = "NetFlowResolvedAddress";
            // Zero means the bulk load never times out.
            bulkCopy.BulkCopyTimeout = 0;
            bulkCopy.ColumnMappings.Add("IPAddressSort", "IPAddressSort");
            bulkCopy.ColumnMappings.Add("Hostname", "Hostname");
            bulkCopy.ColumnMappings.Add("CacheExpiration", "CacheExpiration");
            bulkCopy.ColumnMappings.Add("CacheDelete", "CacheDelete");
            bulkCopy.ColumnMappings.Add("FullHostname", "FullHostname");
            bulkCopy.ColumnMappings.Add("Domain", "Domain");
        }

        /// <summary>
        /// Checks the data that are scheduled for expiration and deletition and updates their status.
        /// </summary>
        /// <param name="checkTreshold">Data equal or older than now() + checkTreshold are to be checked for state.</param>
        public void CheckExpired(TimeSpan checkTreshold)
        {
            using (SqlCommand cmd = SqlHelper.GetStoredProcCommand("dbo.swsp_FlowCorrelationCheckExpired"))
            {
                // Duration() takes the absolute value and Negate() makes it negative, so the
                // cutoff always lies in the past. For example, at 12:00 both 2h and -2h give
                // 10:00.
                cmd.Parameters.Add("@CheckThreshold", SqlDbType.DateTime).Value = DateTime.Now.Add(checkTreshold.Duration().Negate());
                SqlHelper.ExecuteNonQuery(cmd);
            }
        }
        #endregion

        /// <summary>
        /// Checks if the query took too long and logs it.
        /// </summary>
        /// <param name="startTime">Time when query was started</param>
        /// <param name="textToLog">text to log.</param>
        private static void LogLongRunningQuery(DateTime startTime, string textToLog)
        {
            // Elapsed time is only computed when warnings would be written.
            if (_log.IsWarnEnabled)
            {
                TimeSpan duration = DateTime.Now - startTime;
                // The cast truncates seconds. With a 30-second limit, a 45.7-second load logs
                // "took 45 seconds"; the format places the duration ({1}) before the text ({0}).
                if (duration > SqlHelper.LongRunningQueryTime)
                    _log.WarnFormat("Long Running Query took {1} seconds: {0}", textToLog, (int)duration.TotalSeconds);
            }
        }
    }
}
