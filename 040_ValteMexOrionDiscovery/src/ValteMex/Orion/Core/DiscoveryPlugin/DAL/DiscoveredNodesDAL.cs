/*
 * Reads the DiscoveredNodes rows of one profile through a parameterized text command and maps each
 * row to a DiscoveredNode with its node and profile IDs. An unknown profile yields an empty list.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using ValteMex.Orion.Common;
using ValteMex.Orion.Core.Models.DiscoveredObjects;

namespace ValteMex.Orion.Core.DiscoveryPlugin.DAL
{
    /// <summary>
    /// The nodes a profile's discovery stored (DiscoveredNodes table).
    /// </summary>
    public class DiscoveredNodesDAL
    {
        public List<DiscoveredNode> GetDiscoveredNodesByProfile(int profileId)
        {
            var nodes = new List<DiscoveredNode>();
            using (SqlCommand command = SqlHelper.GetTextCommand("SELECT NodeID, ProfileID FROM DiscoveredNodes WHERE ProfileID = @profileId"))
            {
                command.Parameters.AddWithValue("@profileId", profileId);
                using (IDataReader reader = SqlHelper.ExecuteReader(command))
                {
                    while (reader.Read())
                        nodes.Add(new DiscoveredNode { NodeID = reader.GetInt32(0), ProfileID = reader.GetInt32(1) });
                }
            }
            return nodes;
        }
    }
}
