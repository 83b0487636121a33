/*
 * Queues one IP address, given as a 64-bit number, for name resolution. It inserts a row with the
 * DNSFunction.Check reason and the database server's current time, on a fresh connection per call.
 */
using System;
using System.Data.SqlClient;
using ValteMex.Orion.Common;

namespace ValteMex.Netflow.DAL {
    public static class LookupHostnameDAL {
        private const string QUERY_ENQUEUE =
            @"
insert into NetFlowAddressToResolve values (@ipAddress, @reason, GETDATE())";

        public static void EnqueueIPAddress(Int64 ipAddress) {
            using (SqlConnection connection = DatabaseFunctions.OpenNewDatabaseConnection()) {
                using (SqlCommand cmd = new SqlCommand(QUERY_ENQUEUE, connection)) {
                    cmd.Parameters.AddWithValue("@ipAddress", ipAddress);
                    cmd.Parameters.AddWithValue("@reason", DNSFunction.Check);
                    cmd.ExecuteNonQuery();
                }
            }
        }
    }
}
