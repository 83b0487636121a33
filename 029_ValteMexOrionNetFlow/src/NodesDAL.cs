/*
 * Reads and writes NetFlow node records through stored procedures and SQL text. TryFindNode and
 * InsertNode look up or create one node by IP address. GetAllNTAManagedNodes loads nodes into a
 * dictionary keyed by IP address. UpdateNodeFlowVersions bulk-loads node flow data into a
 * temporary table and rewrites each node's FlowVersion, FlowType and FlowVersionFormated rows in
 * NetFlowNodeProperties from it, with the static converters defining each bulk-copied column.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using ValteMex.Orion.Common;

namespace ValteMex.Orion.NetFlow
{
    internal class NodesDAL : INodesDAL
    {
        /// <summary>
        /// Charakteristiky dat pro uložení do SQL
        /// </summary>
        private static readonly Orion.NetFlow.PropertyAccessors.SingleTypeAccessor<Node>.SingleTypeAcccessorConvert nodeIdColumn =
            o => o.Id;
        /// <summary>
        /// Each converter turns a Node into one value of a bulk-copy row. UpdateNodeFlowVersions
        /// adds them in the same order as the #tmpVersions columns.
        /// </summary>
        private static readonly PropertyAccessors.SingleTypeAccessor<Node>.SingleTypeAcccessorConvert FlowVersionColumn =
            o => o.FlowVersion;
        private static readonly PropertyAccessors.SingleTypeAccessor<Node>.SingleTypeAcccessorConvert FlowTypeColumn =
            o => o.FlowType;
        /// <summary>
        /// Yields the flow type's ToString text, a space, "v" and the version, so a node with
        /// FlowVersion 9 gives text ending in " v9".
        /// </summary>
        private static readonly PropertyAccessors.SingleTypeAccessor<Node>.SingleTypeAcccessorConvert FormattedFlowTextColumn =
            o => String.Format("{0} v{1}", o.FlowType.ToString(), o.FlowVersion);

        public bool TryFindNode(string ipAddress, out Node node)
        {
            string sqlCommand = "EXEC dbo.swsp_NodesTryFind @IPAddress";
            using (var command = SqlHelper.GetTextCommand(sqlCommand))
            {
                // The 15-character size equals the longest dotted IPv4 text, as in
                // 255.255.255.255.
                command.Parameters.Add("@IPAddress", SqlDbType.VarChar, 15).Value = ipAddress;
                using (var reader = (SqlDataReader)SqlHelper.ExecuteReader(command))
                {
                    // No row means no node for this address. node is set to null because an out
                    // parameter must be assigned on every path.
                    if (!reader.HasRows)
                    {
                        node = null;
                        return false;
                    }
                    reader.Read();
                    // Only the first row is used. Columns 0, 1, 2, 5 and 6 are read by position
                    // while FlowVersion is read by name, and column 5 becomes true only when it
                    // equals 1.
                    node = new Node(DatabaseFunctions.GetInt32(reader, 0), DatabaseFunctions.GetBoolean(reader, 1), ipAddress, 
                        DatabaseFunctions.GetString(reader, 2), 
                        DatabaseFunctions.GetInt32(reader, 5) == 1, 
                        DatabaseFunctions.GetBoolean(reader, 6));
                    node.FlowVersion = DatabaseFunctions.GetInt32(reader, "FlowVersion");
                }
            }
            return true;
        }

        public Node InsertNode(string ipAddress, bool unmanaged)
        {
            const string sqlCommand = "EXEC dbo.swsp_NodesIns @IPAddress, @UnManaged;";
            int nodeId;
            using (var command = SqlHelper.GetTextCommand(sqlCommand))
            {
                command.Parameters.Add("@IPAddress", SqlDbType.VarChar, 15).Value = ipAddress;
                command.Parameters.Add("@UnManaged", SqlDbType.Bit).Value = unmanaged;
                nodeId = (int)SqlHelper.ExecuteScalar(command);
                // An id below 1 from the procedure counts as a failed insert and raises
                // SWException instead of returning a Node with that id.
                if (nodeId < 1)
                {
                    throw new SWException(string.Format("Error finding node {0} that was just added", ipAddress));
                }
            }
            var result = new Node(nodeId, unmanaged, ipAddress);
            return result;
        }

        public IDictionary<string, Node> GetAllNTAManagedNodes()
        {
            const string NODES_GET_ALL_SP = "EXEC dbo.swsp_NodesGetAllNodes 1";

            var result = new Dictionary<string, Node>();
            using (var command = SqlHelper.GetTextCommand(NODES_GET_ALL_SP))
            using (var reader = SqlHelper.ExecuteReader(command))
            {
                while (reader.Read())
                {
                    int id = (int)reader["NodeID"];
                    bool unmanaged = (bool)reader["UnManaged"];
                    string hostName = (string)reader["DNS"];
                    string ipAddress = (string)reader["IP_Address"];
                    int flowVersion = (int)reader["FlowVersion"];
                    // IsICMP and IsPrimaryIpAddress arrive as integers, and only the value 1 means
                    // true.
                    bool isIcmp = ((int)reader["IsICMP"] == 1);
                    bool isPrimaryIpAddress = ((int)reader["IsPrimaryIpAddress"] == 1);

                    var node = new Node(id, unmanaged, ipAddress, hostName, isIcmp, isPrimaryIpAddress);
                    node.FlowVersion = flowVersion;

                    // The indexer lets a later row with the same IP_Address replace an earlier
                    // one, so each address maps to one node.
                    result[ipAddress] = node;
                }
            }

            return result;
        }


        public void UpdateNodeFlowVersions(IEnumerable<Node> nodeIdFlowVersionList)
        {
            if (nodeIdFlowVersionList == null)
            {
                throw new ArgumentNullException("nodeIdFlowVersionList");
            }

            string pClearTmp = @"
CREATE TABLE #tmpVersions
(
    NodeID INT NOT NULL,
    Version INT NOT NULL,
    FlowType INT NOT NULL,
    FlowText varchar(100) COLLATE database_default 
);";

            // #tmpVersions is a local temporary table, visible only to this connection's session.
            // Creating it, the bulk copy and the update script must all run on con.
            using (SqlConnection con = DatabaseFunctions.OpenNewDatabaseConnection())
            {
                using (SqlCommand cmd = new SqlCommand(pClearTmp, con))
                {
                    cmd.ExecuteNonQuery();
                }

                using (SqlBulkCopy bulkCopy = new SqlBulkCopy(con))
                {
                    // A timeout of 0 lets the bulk copy run without a time limit, however many
                    // nodes are passed.
                    bulkCopy.BulkCopyTimeout = 0;
                    bulkCopy.DestinationTableName = "#tmpVersions";

                    // No column mappings are set, so SqlBulkCopy matches these columns to
                    // #tmpVersions by position: NodeID, Version, FlowType, FlowText.
                    var accessor = new PropertyAccessors.SingleTypeAccessor<Node>()
                    .AddColumn("NodeID", nodeIdColumn)
                    .AddColumn("Version", FlowVersionColumn)
                    .AddColumn("FlowType", FlowTypeColumn)
                    .AddColumn("FormatedText", FormattedFlowTextColumn)
                    ;

                    using (var reader = new EnumerableDataReader<Node>(accessor, nodeIdFlowVersionList))
                    {
                        bulkCopy.WriteToServer(reader);
                    }
                }

                // The three properties are first deleted for every node in the list. They are then
                // re-inserted only for nodes that still exist in Nodes and have a Version above 0.
                // A node passed with FlowVersion 0 therefore ends with none of the three rows, and
                // an empty list changes nothing.
                string pUpdateNodes = @"DELETE FROM NetFlowNodeProperties 
FROM #tmpVersions tmp JOIN NetFlowNodeProperties np ON tmp.NodeID=np.NodeID
WHERE KeyName='FlowVersion' OR KeyName='FlowType' OR KeyName='FlowVersionFormated'

INSERT INTO NetFlowNodeProperties
    SELECT tmp.NodeID, 'FlowVersion', tmp.Version FROM #tmpVersions tmp
    JOIN Nodes n ON n.NodeID=tmp.NodeID
    WHERE tmp.Version>0
INSERT INTO NetFlowNodeProperties
    SELECT tmp.NodeID, 'FlowType', tmp.FlowType FROM #tmpVersions tmp
    JOIN Nodes n ON n.NodeID=tmp.NodeID
    WHERE tmp.Version>0
INSERT INTO NetFlowNodeProperties
    SELECT tmp.NodeID, 'FlowVersionFormated', tmp.FlowText FROM #tmpVersions tmp
    JOIN Nodes n ON n.NodeID=tmp.NodeID
    WHERE tmp.Version>0

DROP TABLE #tmpVersions;
";
                using (SqlCommand cmd = new SqlCommand(pUpdateNodes, con))
                {
                    cmd.ExecuteNonQuery();
                }
            }
        }
    }
}
