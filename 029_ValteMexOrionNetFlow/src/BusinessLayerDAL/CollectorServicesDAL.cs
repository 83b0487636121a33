/*
 * Updates or deletes FlowEngines rows for a collector server by name, each method building a
 * parameterized text command through SqlHelper and running it as a non-query.
 */
using System.Data.SqlClient;
using ValteMex.Logging;
using ValteMex.Netflow.Strings;
using ValteMex.Orion.Common;

namespace ValteMex.Orion.NetFlow.BusinessLayerDAL
{
    public class CollectorServicesDAL : ICollectorServicesDAL
    {
        /// <summary>
        /// LOWER on both sides makes the name match case-insensitive, so "Collector1" and
        /// "collector1" hit the same rows, and every matching row is changed.
        /// </summary>
        private static string QUERY_UPDATE = " UPDATE FlowEngines     \r\n                                               SET NetFlowPort = @NetFlowPort\r\n                                               WHERE LOWER(ServerName) = LOWER(@ServerName) ";

        private const string QUERY_DELETE = " DELETE FROM FlowEngines      \r\n                                               WHERE LOWER(ServerName) = LOWER(@ServerName) ";

        public void UpdatedCollectorService(string serverName, string port)
        {
            using (SqlCommand cmd = SqlHelper.GetTextCommand(QUERY_UPDATE))
            {
                // AddWithValue infers the parameter type from the string argument, so the port is
                // sent as text.
                cmd.Parameters.AddWithValue("@NetFlowPort", port);
                cmd.Parameters.AddWithValue("@ServerName", serverName);
                SqlHelper.ExecuteNonQuery(cmd);
            }
        }

        /// <summary>
        /// Nothing is returned to the caller, so a name matching no row gives no signal.
        /// </summary>
        public void DeleteCollectorService(string serverName)
        {
            using (SqlCommand cmd = SqlHelper.GetTextCommand(QUERY_DELETE))
            {
                cmd.Parameters.AddWithValue("@ServerName", serverName);
                SqlHelper.ExecuteNonQuery(cmd);
            }
        }

    }
}
