/*
 * Runs two SQL statements through the injected ISqlHelper. One adds NPM_FibreChannelNodes rows for
 * nodes that have an N.FibreChannel poller; the other removes rows whose node has no such poller.
 * SqlHelper must be set before either call.
 */
using System.Data.SqlClient;
using ValteMex.NPM.BusinessLayer.DAL;

namespace ValteMex.NPM.BusinessLayer
{
    /// <summary>
    /// Keeps the NPM_FibreChannelNodes table (the switches whose Fibre Channel data is polled) in step
    /// with the nodes' "N.FibreChannel" pollers.
    /// </summary>
    public class FiberChannelDAL : IFiberChannelDAL
    {
        public ISqlHelper SqlHelper { get; set; }

        public void UpdateNPMPollers(int? nodeID)
        {
            // DISTINCT and NOT EXISTS stop a node from being inserted twice, so calling this again
            // adds no row for a node already present.
            using (var command = new SqlCommand(@"
INSERT INTO NPM_FibreChannelNodes (NodeID)
SELECT DISTINCT p.NetObjectID FROM Pollers p
WHERE p.NetObjectType = 'N' AND p.PollerType LIKE 'N.FibreChannel%'
  AND (@nodeID IS NULL OR p.NetObjectID = @nodeID)
  AND NOT EXISTS (SELECT * FROM NPM_FibreChannelNodes f WHERE f.NodeID = p.NetObjectID)"))
            {
                // A null nodeID is sent as DBNull, so "@nodeID IS NULL" holds and every qualifying
                // node is inserted.
                command.Parameters.AddWithValue("@nodeID", (object)nodeID ?? System.DBNull.Value);
                SqlHelper.ExecuteNonQuery(command);
            }
        }

        public void DeleteOrphans()
        {
            // Uses the same NetObjectType and PollerType test as the insert, so the two statements
            // agree on which nodes qualify.
            using (var command = new SqlCommand(@"
DELETE FROM NPM_FibreChannelNodes
WHERE NodeID NOT IN (SELECT NetObjectID FROM Pollers WHERE NetObjectType = 'N' AND PollerType LIKE 'N.FibreChannel%')"))
            {
                SqlHelper.ExecuteNonQuery(command);
            }
        }
    }
}
