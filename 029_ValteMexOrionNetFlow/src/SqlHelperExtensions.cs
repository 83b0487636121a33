/*
 * Streams rows from a data reader into a SQL Server table with SqlBulkCopy over a newly opened
 * connection. The copy and the connection are disposed when the write ends or fails.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using ValteMex.Logging;
using ValteMex.Orion.Common;

namespace ValteMex.Orion.NetFlow
{
    internal static class SqlHelperExtensions
    {
        private static readonly Log _log = new Log();

        public static void ExecuteBulkCopy(string destinationTable, IDataReader reader)
        {
            // SqlBulkCopyOptions.Default sets no extra options, such as keeping identity values or
            // firing triggers.
            ExecuteBulkCopy(destinationTable, reader, SqlBulkCopyOptions.Default);
        }

        public static void ExecuteBulkCopy(string destinationTable, IDataReader reader, SqlBulkCopyOptions options)
        {
            using (SqlConnection connection = DatabaseFunctions.OpenNewDatabaseConnection())
            {
                using (SqlBulkCopy bulkCopy = new SqlBulkCopy(connection, options, null))
                {
                    bulkCopy.DestinationTableName = destinationTable;
                    // A timeout of zero makes SqlBulkCopy wait indefinitely, so large copies are
                    // never cut off.
                    bulkCopy.BulkCopyTimeout = 0; // do not timeout!

                    DateTime operationStarted = DateTime.Now;

                    bulkCopy.WriteToServer(reader);

                    DateTime operationCompleted = DateTime.Now;
                    // Elapsed time is truncated to whole seconds, so a 2.9-second copy logs as 2.
                    if (_log.IsDebugEnabled)
                        _log.DebugFormat("BulkCopy to {0} took {1} seconds.", destinationTable, (int)(operationCompleted - operationStarted).TotalSeconds);
                }
            }
        }
    }
}
