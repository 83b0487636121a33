/*
 * Runs single-value lookups against the Nodes and Interfaces tables through GetDBScalar. That
 * method opens a new connection per call, runs the query with no timeout and returns null after
 * logging any exception.
 */
using System;
using System.Data.SqlClient;
using ValteMex.Logging;
using ValteMex.Orion.Common;

namespace ValteMex.Netflow.Reporting
{
    public class LookupFunctionsDAL
    {
        private static Log myLog = new Log();

        public static string LookupNodeName(long NodeID)
        {
            string
                theNodeQuery = " SELECT Caption FROM Nodes WHERE NodeID=" + NodeID;
            string
                answer = (string)GetDBScalar(theNodeQuery);
            // Falls back to a generated label when the caption is null or empty; for example, node
            // 42 becomes "Node 42".
            return (string.IsNullOrEmpty(answer)) ? "Node " + NodeID.ToString() : answer;
        }

        public static string LookupInterfaceName(long interfaceID)
        {
            string theNodeQuery = "SELECT Caption from Interfaces WHERE InterfaceID=" + interfaceID;
            // A null result, from a missing row or a logged error, becomes an empty string.
            return Convert.ToString(GetDBScalar(theNodeQuery));

        }

        public static long LookupNodeIDFromInterfaceID(long interfaceID)
        {
            string theNodeQuery = "SELECT NodeID FROM Interfaces WHERE InterfaceID=" + interfaceID;
            // A null result becomes 0, so a missing interface or a failed query reads as node 0.
            return Convert.ToInt64(GetDBScalar(theNodeQuery));
        }

        internal static object GetDBScalar(string SQL)
        {

            try
            {
                using (var aConn = DatabaseFunctions.OpenNewDatabaseConnection())
                {
                    using (SqlCommand aCmd = new SqlCommand(SQL, aConn))
                    {
                        aCmd.CommandTimeout = 0;
                        return aCmd.ExecuteScalar();
                    }
                }
            }
            catch (Exception ex)
            {
                // Newlines are removed so the whole query fits on one log line.
                myLog.DebugFormat("Caught exception in GetDBScalar.  Query: \"{0}\", message: \"{1}\"",
                                  SQL.Replace("\n", string.Empty), ex.Message);
            }

            return null;
        }
    }
}
