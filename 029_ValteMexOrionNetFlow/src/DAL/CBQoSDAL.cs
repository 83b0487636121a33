using System;
using System.Collections.Generic;
using System.Data.SqlClient;

using ValteMex.Orion.Common;

namespace ValteMex.Orion.NetFlow.DAL
{
    /// <summary>
    /// Tracks which poller engine runs the cbQoS data poller job for each node.
    /// </summary>
    internal class CBQoSDAL : Cbqos.ICbqosDAL
    {
        /// <summary>
        /// Pairs a node with the poller job collecting its cbQoS data. Both values are fixed when
        /// the job is created.
        /// </summary>
        public class PollerJob
        {
            /// <summary>
            /// The node of the interface.
            /// </summary>
            public int NodeID { get; private set;}
            /// <summary>
            /// The GUID of the poller job that collects the cbQoS 
            /// data of the node.
            /// </summary>
            public Guid JobID { get; private set;}
            /// <summary>
            /// Constructor with required information.
            /// </summary>
            public PollerJob(int nodeId, Guid jobId)
            {
                NodeID = nodeId;
                JobID = jobId;
            }
        }

        /// <summary>
        /// Store the dispatched cbqos data pull poller job's ID and other correlating 
        /// information in the database.
        /// </summary>
        /// <param name="nodeId">The ID of the node of the interface.</param>
        /// <param name="engineId">The ID of the poller engine that runs the poller job.</param>
        /// <param name="pollJobGuid">The GUID of the poller job that collects the cbQoS data of the node.</param>
        public void StorePollJob(int nodeId, int engineId, Guid pollJobGuid)
        {
            // Each call adds a row. Nothing here stops a second row for the same node and engine.
            string sql = @"INSERT INTO cbQoSPollerJobs(NodeID, EngineID, PollerJobID) 
                             VALUES (@NodeID, @EngineID, @PollerJobID)";
                             
            using (SqlCommand cmd = SqlHelper.GetTextCommand(sql))
            {
                cmd.Parameters.AddWithValue("@NodeID", nodeId);
                cmd.Parameters.AddWithValue("@EngineID", engineId);
                cmd.Parameters.AddWithValue("@PollerJobID", pollJobGuid);

                SqlHelper.ExecuteNonQuery(cmd);
            }
        }

        /// <summary>
        /// Remove the record of a dispatched cbQoS data pull poller job.
        /// </summary>
        /// <param name="nodeId">The ID of the node (of the interface) the poller job collects data from.</param>
        /// <param name="engineId">The ID of the poller engine that runs the poller job.</param>
        public void RemovePollJob(int nodeId, int engineId)
        {
            // Removes every job row for the node on that engine, whatever its job GUID.
            string sql = "DELETE FROM cbQoSPollerJobs WHERE NodeID=@NodeID and EngineID=@EngineID";
            using (SqlCommand cmd = SqlHelper.GetTextCommand(sql))
            {
                cmd.Parameters.AddWithValue("@NodeID", nodeId);
                cmd.Parameters.AddWithValue("@EngineID", engineId);
                SqlHelper.ExecuteNonQuery(cmd);
            }
        }

        /// <summary>
        /// Gets all cbQoS pull poller jobs running on the poller engine with the given ID.
        /// </summary>
        /// <param name="engineId">The ID of the poller engine the caller expects its assigned poller jobs for.</param>
        /// <returns></returns>
        public Dictionary<Guid, PollerJob> GetAllPollJobs(int engineId)
        {
            // Keyed by job GUID. A GUID stored twice makes Add throw below.
            Dictionary<Guid, PollerJob> jobs = new Dictionary<Guid, PollerJob>();
            
            using (SqlCommand cmd = SqlHelper.GetTextCommand("SELECT NodeID, PollerJobID FROM cbQoSPollerJobs WHERE EngineID=@EngineID"))
            {
                cmd.Parameters.AddWithValue("@EngineID", engineId);

                using (var reader = SqlHelper.ExecuteReader(cmd))
                {
                    while (reader.Read())
                    {
                        int nodeId = reader.GetInt32(0);
                        Guid jobId = reader.GetGuid(1);
                        jobs.Add(jobId, new PollerJob(nodeId, jobId));
                    }
                }
            }

            return jobs;
        }
    }
}
