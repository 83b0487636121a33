/*
 * Reads, clears and replaces per-node mappings from flow interface indexes to SNMP interface
 * indexes in dbo.NetFlowIfIndexMapping. GetAllIfIndexMappings builds a nested dictionary keyed by
 * node and then by flow index. InsertOrUpdateIndexMappingForNode deletes a node's rows and
 * bulk-inserts the new set on one connection and transaction, so both steps commit or roll back
 * together.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using ValteMex.Logging;
using ValteMex.Orion.NetFlow.InterfaceMappings;
using ValteMex.Orion.NetFlow.PropertyAccessors;
using ValteMex.Orion.Common;

namespace ValteMex.Orion.NetFlow.DAL
{
    class NetFlowIfIndexMappingDAL : INetFlowIfIndexMappingDAL
    {
        static readonly Log log = new Log();

        /// <summary>
        /// The outer key is NodeID and the inner dictionary maps FlowInterfaceIndex to
        /// SNMPInterfaceIndex. For example, rows (5,10,3) and (5,11,4) give {5: {10: 3, 11: 4}}. An
        /// empty table gives an empty dictionary, and a repeated node and flow index pair makes the
        /// inner Add throw ArgumentException.
        /// </summary>
        public Dictionary<int, Dictionary<int, int>> GetAllIfIndexMappings()
        {
            const string sql = @"SELECT NodeID, FlowInterfaceIndex, SNMPInterfaceIndex FROM dbo.NetFlowIfIndexMapping";
            Dictionary<int, Dictionary<int, int>> indexMapping = new Dictionary<int, Dictionary<int, int>>();
            using (SqlCommand command = SqlHelper.GetTextCommand(sql))
            using (var reader = SqlHelper.ExecuteReader(command))
            {
                while (reader.Read())
                {
                    // Direct casts need non-null int columns; a DBNull value throws
                    // InvalidCastException.
                    int nodeId = (int)reader["NodeID"];
                    int flowInterfaceIndex = (int)reader["FlowInterfaceIndex"];
                    int snmpInterfaceIndex = (int)reader["SNMPInterfaceIndex"];
                    Dictionary<int, int> mappingForNode;
                    if (!indexMapping.TryGetValue(nodeId, out mappingForNode))
                    {
                        mappingForNode = new Dictionary<int, int>();
                        indexMapping.Add(nodeId, mappingForNode);
                    }
                    mappingForNode.Add(flowInterfaceIndex, snmpInterfaceIndex);
                }
            }
            return indexMapping;
        }

        /// <summary>
        /// One statement removes every row for the node, and a node with no rows is not an error.
        /// </summary>
        public void RemoveIndexMappingForNode(int nodeId)
        {
            const string sql = "DELETE FROM dbo.NetFlowIfIndexMapping WHERE NodeID=@NodeID";
            using (SqlCommand command = SqlHelper.GetTextCommand(sql))
            {
                command.Parameters.AddWithValue("@NodeID", nodeId);
                SqlHelper.ExecuteNonQuery(command);
            }
        }

        /// <summary>
        /// This replaces the node's rows rather than merging with them. Every entry is written with
        /// the given nodeId, so an empty dictionary leaves the node with no mappings.
        /// </summary>
        public void InsertOrUpdateIndexMappingForNode(int nodeId, Dictionary<int, int> indexMapping)
        {
            if (indexMapping == null)
            {
                throw new ArgumentNullException("indexMapping");
            }
            using (var sqlConnection = DatabaseFunctions.OpenNewDatabaseConnection())
            using (var tx = sqlConnection.BeginTransaction())
            {
                try
                {
                    const string sql = "DELETE FROM dbo.NetFlowIfIndexMapping WHERE NodeID=@NodeID";
                    using (SqlCommand command = SqlHelper.GetTextCommand(sql))
                    {
                        command.Parameters.AddWithValue("@NodeID", nodeId);
                        // Passing the connection and transaction puts the delete inside tx, so a
                        // later bulk-copy failure also undoes it.
                        SqlHelper.ExecuteNonQuery(command, sqlConnection, tx);
                    }

                    // The reader streams each dictionary entry as a row: NodeID is the fixed
                    // nodeId, Key becomes FlowInterfaceIndex and Value becomes SNMPInterfaceIndex.
                    // With no ColumnMappings set, SqlBulkCopy matches columns by ordinal, so this
                    // column order must follow the table.
                    using (var bulkCopy = new SqlBulkCopy(
                        sqlConnection,
                        SqlBulkCopyOptions.Default,
                        tx))
                    using (var reader = new EnumerableDataReader<KeyValuePair<int, int>>(new SingleTypeAccessor<KeyValuePair<int, int>>()
                            .AddColumn("NodeID", mapping => nodeId)
                            .AddColumn("FlowInterfaceIndex", mapping => mapping.Key)
                            .AddColumn("SNMPInterfaceIndex", mapping => mapping.Value), indexMapping))
                    {
                        bulkCopy.DestinationTableName = "dbo.NetFlowIfIndexMapping";
                        bulkCopy.WriteToServer(reader);
                    }

                    tx.Commit();
                }
                catch (Exception ex)
                {
                    // The rethrow passes the original exception to the caller after logging and
                    // rollback.
                    log.Error("Error during storing interface index mapping.", ex);
                    tx.Rollback();
                    throw;
                }
            }
        }
    }
}
