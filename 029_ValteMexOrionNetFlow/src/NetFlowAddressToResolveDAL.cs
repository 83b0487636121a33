/*
 * Queues IP addresses for name resolution in two tables, one for prioritized addresses and one for
 * low-priority ones, and reads them back for resolving. A plain add bulk-copies each priority
 * group straight into its table. An add-update first stages a group in temp tables, refreshes the
 * cache expiration of addresses already resolved, and queues only the rest. Fetching takes from
 * the prioritized table first. It reads the low-priority table only when too few prioritized rows
 * came back.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using ValteMex.Logging;
using ValteMex.Orion.Common;
using ValteMex.Orion.NetFlow.PropertyAccessors;

namespace ValteMex.Orion.NetFlow
{
    class NetFlowAddressToResolveDAL : INetFlowAddressToResolveDAL
    {
        #region Constatns

        private static readonly Log _log = new Log();

        #endregion

        /// <summary>
        /// Writes only the addresses whose Priority equals prioritized. The reader hands them out
        /// in portions of Settings.DatabaseDefaultTransactionPortion rows, and each pass
        /// bulk-copies one portion until NextPortion reports none left. The early return keeps the
        /// do-while, which always runs one copy, from running on an empty set.
        /// </summary>
        public void DoAddAddresses(IList<IPAddressToResolve> ipAddresses, bool prioritized)
        {

			if (!ipAddresses.Any(x => x.Priority == prioritized))
				return;

			using(var reader = new EnumerableDataReader<IPAddressToResolve>(IPAddressToResolvePropertyAccessor.Default, ipAddresses.Where(x => x.Priority == prioritized), Settings.DatabaseDefaultTransactionPortion))
            do{
				SqlHelperExtensions.ExecuteBulkCopy(GetTableName(prioritized), reader);
			} while (reader.NextPortion());
        }

        /// <summary>
        /// Low-priority addresses are written before prioritized ones; both calls filter the same
        /// list on a bool, so every address lands in exactly one table.
        /// </summary>
        public void AddAddresses(IList<IPAddressToResolve> ipAddresses)
        {
            DoAddAddresses(ipAddresses, false);
            DoAddAddresses(ipAddresses, true);
        }

        private void DoAddUpdateAddresses(IList<IPAddressToResolve> ipAddresses, bool prioritized)
        {
			if (!ipAddresses.Any(x => x.Priority == prioritized))
				return;

            // Temp tables live only in the session that creates them, so the staging, the bulk
            // copy and the final batch all share conn. IGNORE_DUP_KEY makes the unique index drop
            // repeated IP addresses in the input instead of failing the bulk copy.
            string table = "\r\nCREATE TABLE #tmpUpdated([IPAddress] [bigint] NOT NULL)\r\nCREATE UNIQUE CLUSTERED INDEX [PK_#tmpUpdated] ON [#tmpUpdated] ([IPAddress] ASC) \r\n\r\nCREATE TABLE #tmpIPtoResolve(\r\n                        [IPAddress] [bigint] NOT NULL,\r\n\t\t                [Reason] [tinyint] NOT NULL,\r\n\t                \t[Timestamp] [datetime] NOT NULL\r\n                    )\r\nCREATE UNIQUE CLUSTERED INDEX [PK_#tmpIPtoResolve] ON [#tmpIPtoResolve] ([IPAddress] ASC) \r\nWITH IGNORE_DUP_KEY";

            using (var conn = DatabaseFunctions.OpenNewDatabaseConnection())
            {
                using (var cmd = new SqlCommand(table, conn))
                {
                    cmd.ExecuteNonQuery();
                }

                using(var reader = new EnumerableDataReader<IPAddressToResolve>(IPAddressToResolvePropertyAccessor.Default, ipAddresses.Where(x => x.Priority == prioritized)))
                using (var bc = new SqlBulkCopy(conn))
                {
                    bc.DestinationTableName = "#tmpIPtoResolve";
                    bc.BulkCopyTimeout = 0;

                    bc.WriteToServer(reader);
                }

			    string tableName = GetTableName(prioritized);


			    // Addresses already in NetFlowResolvedAddress, or in FlowCorrelationPostDNS_Old
			    // when that table exists, take the staged timestamp as CacheExpiration and are
			    // recorded in #tmpUpdated. This happens only where the expiration falls in the
			    // current calendar year or earlier, which is what DATEDIFF(yy, ...) < 1 tests.
			    // Every other staged address is inserted into the queue table.
			    table = "\r\n-- update only hosts which are not edited manually\r\nUPDATE NetFlowResolvedAddress\r\nSET CacheExpiration = #tmpIPtoResolve.[Timestamp]\r\nOUTPUT INSERTED.IPAddressSort INTO #tmpUpdated\r\nFROM #tmpIPtoResolve\r\nWHERE NetFlowResolvedAddress.IPAddressSort = #tmpIPtoResolve.IPAddress \r\n    and DATEDIFF(yy, GETDATE(), NetFlowResolvedAddress.CacheExpiration)<1\r\n\r\n-- During upgrade period update also old flow correlation table\r\nIF EXISTS (SELECT * FROM dbo.sysobjects WHERE id = OBJECT_ID(N'[dbo].[FlowCorrelationPostDNS_Old]') AND OBJECTPROPERTY(id, N'IsUserTable') = 1)\r\nBEGIN\r\n    UPDATE FlowCorrelationPostDNS_Old\r\n    SET CacheExpiration = #tmpIPtoResolve.[Timestamp]\r\n    OUTPUT INSERTED.IPAddressSort INTO #tmpUpdated\r\n    FROM #tmpIPtoResolve\r\n    WHERE FlowCorrelationPostDNS_Old.IPAddressSort = #tmpIPtoResolve.IPAddress \r\n        and DATEDIFF(yy, GETDATE(), FlowCorrelationPostDNS_Old.CacheExpiration)<1\r\nEND\r\n\r\n-- rest of hosts we put back to AddressToResolve\r\nINSERT into " +
			             tableName +
			             "\r\nSELECT s.* FROM #tmpIPtoResolve s\r\n\tLEFT JOIN #tmpUpdated d ON d.IPAddress=s.IPAddress\r\nWHERE d.IPAddress IS NULL \r\n\r\nSELECT @@ROWCOUNT\r\n\r\nDROP TABLE #tmpIPtoResolve\r\nDROP TABLE #tmpUpdated";

                using (var command = new SqlCommand(table))
                {
                    command.CommandTimeout = 0;
                    // The scalar is @@ROWCOUNT of the INSERT, so it counts queued addresses only,
                    // not refreshed ones.
                    int count = (int) SqlHelper.ExecuteScalar(command, conn);
                    _log.InfoFormat("Inserted {0} records into {1} table", count, tableName);
                }
            }
        }

        /// <summary>
        /// true gives NetFlowAddressToResolve; false gives NetFlowAddressToResolveLowPriority.
        /// </summary>
        private static string GetTableName(bool prioritized)
        {
            string table = "NetFlowAddressToResolve" + (prioritized ? string.Empty : "LowPriority");
            return table;
        }

	    public void AddUpdateAddresses(IList<IPAddressToResolve> ipAddresses)
	    {
	    	DoAddUpdateAddresses(ipAddresses, false);
			DoAddUpdateAddresses(ipAddresses, true);
	    }

        /// <summary>
        /// Fetches with a count of 1 and hands back the first dictionary entry; on false, ipAddress
        /// stays 0 and function stays DNSFunction.Check.
        /// </summary>
        public bool TryGetNextAddressToResolve(out double ipAddress, out DNSFunction function)
        {
            var dict = new Dictionary<double, DNSFunction>();
            ipAddress = 0;
            function = DNSFunction.Check;

            if (!TryGetNextXAddressesToResolve(dict, 1))
                return false;

            if (dict.Count > 0)
                foreach (var item in dict)
                {
                    ipAddress = item.Key;
                    function = item.Value;
                    return true;
                }

            return false;
        }


		/// <summary>
		/// Stores each row as column 0, a long widened to the double key, mapped to column 1, a
		/// byte cast to DNSFunction. The count is of rows read, so an address returned twice adds 2
		/// to it but leaves one entry, and the later row wins.
		/// </summary>
		private int DoTryGetNextXAddressesToResolve(Dictionary<double, DNSFunction> addressesToResolve,
													int rowsToFetchForNameResolutionCount,
		                                            bool prioritized)
		{
			var addressesToResolveCount = 0;
			
			using (var cmd = SqlHelper.GetStoredProcCommand("swsp_NetFlowAddressToResolve"))
			{
				cmd.CommandTimeout = 0; // Unlimited
				cmd.Parameters.Add("@RowsToFetchCount", SqlDbType.Int).Value = rowsToFetchForNameResolutionCount;
				cmd.Parameters.Add("@Table", SqlDbType.Text).Value = GetTableName(prioritized);

				using (var reader = (SqlDataReader)SqlHelper.ExecuteReader(cmd))
				{
					if (!reader.HasRows)
						return 0;

					while (reader.Read())
					{
						addressesToResolveCount++;

						addressesToResolve[DatabaseFunctions.GetLong(reader, 0)] =
							(DNSFunction)DatabaseFunctions.GetByte(reader, 1);
					}
				}
			}

			return addressesToResolveCount;
		}

		/// <summary>
		/// The dictionary is cleared first. Example: asking for 10 and getting 4 prioritized rows
		/// fetches up to 6 low-priority ones; with 10 prioritized rows the low-priority table is
		/// not queried. True means at least one row came back from either table.
		/// </summary>
		public bool TryGetNextXAddressesToResolve(Dictionary<double, DNSFunction> addressesToResolve,
		                                          int rowsToFetchForNameResolutionCount)
		{
			addressesToResolve.Clear();

			// firstly get prioritized
	        var prioritizedCount = DoTryGetNextXAddressesToResolve(addressesToResolve, rowsToFetchForNameResolutionCount, true);

			// if there is not enough prioritized rows get also standard
	        var standartCount = 0;
	        if (prioritizedCount < rowsToFetchForNameResolutionCount)
		        standartCount = DoTryGetNextXAddressesToResolve(addressesToResolve, rowsToFetchForNameResolutionCount - prioritizedCount, false);

			return (prioritizedCount > 0) || (standartCount > 0);
		}
    }
}
