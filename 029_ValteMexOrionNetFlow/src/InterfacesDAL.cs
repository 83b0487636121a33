/*
 * Looks up, inserts and loads node interface rows through stored procedures and wraps each row in
 * a NodeInterfaceID. An interface counts as unmanaged when its name equals the literal "UnManaged
 * Interface". The lookup compares that name exactly, while insert and load ignore case.
 * GetAllInterfaces returns a dictionary whose key and value are the same instance for each row.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using ValteMex.Orion.Common;



namespace ValteMex.Orion.NetFlow
{

    internal class InterfacesDAL : IInterfacesDAL
    {

        /// <summary>
        /// This will attempt to find the nodeId/interfaceIndex combo in the database.
        /// </summary>
        /// <param name="nodeId">OrionNode ID</param>
        /// <param name="interfaceIndex">Interface index</param>
        /// <param name="nodeInterfaceId">NodeInterfaceId that matches nodeId/interfaceIndex combo</param>
        /// <returns>True if matching NodeInterfaceId found</returns>
        public bool TryFindNodeInterface(int nodeId, int interfaceIndex, out NodeInterfaceID nodeInterfaceId)
        {
            // The procedure's result is read by ordinal: column 0 is the InterfaceID and column 1
            // is the interface name.
            using (SqlCommand command = SqlHelper.GetTextCommand("EXEC dbo.swsp_InterfacesFindNodeInterface @NodeID, @InterfaceIndex"))
            {
                command.Parameters.Add("@NodeID", System.Data.SqlDbType.Int).Value = nodeId;
                command.Parameters.Add("@InterfaceIndex", System.Data.SqlDbType.Int).Value = interfaceIndex;

                using (SqlDataReader reader = (SqlDataReader)SqlHelper.ExecuteReader(command))
                {
                    // Only the first row is used. With no rows, the method falls through to return
                    // false with a null out value.
                    if (reader.HasRows)
                    {
                        reader.Read();
                        // The name column is read twice: once for the ordinal, case-sensitive
                        // unmanaged check and once to set InterfaceName.
                        nodeInterfaceId = new NodeInterfaceID(nodeId, DatabaseFunctions.GetInt32(reader, 0), interfaceIndex, DatabaseFunctions.GetString(reader, 1) == "UnManaged Interface")
                        {
                            InterfaceName = DatabaseFunctions.GetString(reader, 1)
                        };
                        return true;
                    }
                }
            }

            nodeInterfaceId = null;
            return false;
        }


        /// <summary>
        /// Inserts nodeID/interfaceIndex combo into the Interfaces table.
        /// </summary>
        /// <param name="nodeID">OrionNode ID</param>
        /// <param name="interfaceIndex">Interface index</param>
        /// <param name="interfaceName">Text representation of interface</param>
        /// <returns>NodeInterfaceId representing inserted nodeID, interfaceIndex and InterfaceID (Interface table Primary Key)</returns>
        public NodeInterfaceID InsertNodeInterface(int nodeID, int interfaceIndex, string interfaceName)
        {
            int interfaceID;
            using (SqlCommand command = SqlHelper.GetTextCommand("EXEC dbo.swsp_InterfacesInsNodeInterface @NodeID, @InterfaceIndex, @InterfaceName;"))
            {
                command.Parameters.Add("@NodeID", System.Data.SqlDbType.Int).Value = nodeID;
                command.Parameters.Add("@InterfaceIndex", System.Data.SqlDbType.Int).Value = interfaceIndex;
                // The parameter has a declared size of 20, so a longer name is sent cut to 20
                // characters.
                command.Parameters.Add("@InterfaceName", System.Data.SqlDbType.VarChar, 20).Value = interfaceName;

                object result = SqlHelper.ExecuteScalar(command);

                // The scalar is taken as the new InterfaceID. A null result converts to 0 and,
                // like any value below 1, is treated as a failed insert.
                interfaceID = Convert.ToInt32(result);
                if (interfaceID < 1)
                    throw new ApplicationException(string.Format("NetFlow Receiver Service was unable to add unmanaged node-interface to Interface database with NodeID: {0} InterfaceIndex: {1}", nodeID, interfaceIndex));
            }

            // Unlike the lookup and load paths, the returned object's InterfaceName is not set
            // here.
            return new NodeInterfaceID(nodeID, interfaceID, interfaceIndex, interfaceName.Equals("UnManaged Interface", StringComparison.InvariantCultureIgnoreCase));
        }


        /// <summary>
        /// This method will load all node interfaces.
        /// </summary>
        /// <returns>collection of NodeInterfaceID items </returns>
        public IDictionary<NodeInterfaceID, NodeInterfaceID> GetAllInterfaces()
        {
            IDictionary<NodeInterfaceID, NodeInterfaceID> interfaceId = new Dictionary<NodeInterfaceID, NodeInterfaceID>();

            string sql = "EXEC dbo.swsp_InterfacesGetAllInterfaces";
            using (SqlCommand command = SqlHelper.GetTextCommand(sql))
            using (var reader = SqlHelper.ExecuteReader(command))
            {
                // Columns are read by ordinal as NodeID, InterfaceID, InterfaceIndex and name.
                // Indexer assignment means a later row equal to an earlier key replaces that entry
                // instead of throwing.
                while (reader.Read())
                {
                    int nodeId = reader.GetInt32(0);
                    int interfaceId_db = reader.GetInt32(1);
                    int interfaceIndex_db = reader.GetInt32(2);
                    string interfaceName = DatabaseFunctions.GetString(reader, 3);
                    bool isUnmanaged = interfaceName.Equals("UnManaged Interface", StringComparison.InvariantCultureIgnoreCase);
                    NodeInterfaceID nodeInterfaceID = new NodeInterfaceID(nodeId, interfaceId_db, interfaceIndex_db, isUnmanaged);
                    nodeInterfaceID.InterfaceName = interfaceName;
                    interfaceId[nodeInterfaceID] = nodeInterfaceID;
                }
            }

            return interfaceId;
        }
    }
}
