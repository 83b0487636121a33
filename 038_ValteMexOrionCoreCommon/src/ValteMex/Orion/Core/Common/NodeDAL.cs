/*
 * Looks up a single node by ID with a parameterized query and maps the row onto Node. It opens and
 * disposes its command and reader on each call.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using ValteMex.Orion.Common;
using ValteMex.Orion.Core.Common.Models;

namespace ValteMex.Orion.Core.Common
{
    public static class NodeDAL
    {
        /// <summary>
        /// The node with the ID, or null when there is none.
        /// </summary>
        public static Node GetNode(int nodeId)
        {
            using (SqlCommand command = SqlHelper.GetTextCommand("SELECT NodeID, EngineID, Status, Caption FROM Nodes WHERE NodeID = @nodeId"))
            {
                command.Parameters.AddWithValue("@nodeId", nodeId);
                using (IDataReader reader = SqlHelper.ExecuteReader(command))
                {
                    if (!reader.Read())
                        return null;
                    // Columns are read by ordinal in SELECT order. GetInt32 throws on a NULL ID,
                    // while Convert.ToString turns a NULL Status or Caption into an empty string.
                    return new Node { ID = reader.GetInt32(0), EngineID = reader.GetInt32(1), Status = Convert.ToString(reader[2]), Name = Convert.ToString(reader[3]) };
                }
            }
        }
    }
}
