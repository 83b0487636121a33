/*
 * Stores SNMP job descriptions in the NetFlowSnmpJobs table. GetAllSnmpJobInfos reads every row
 * into SnmpJobEntry objects keyed by JobID, InsertSnmpJob writes one entry, and RemoveSnmpJob
 * deletes a row by JobID.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using ValteMex.Logging;
using ValteMex.Orion.Common;
using ValteMex.Orion.NetFlow.SNMP;

namespace ValteMex.Orion.NetFlow.DAL
{
    internal class NetFlowSnmpJobsDAL
    {
        static readonly Log log = new Log();

        /// <summary>
        /// Gets all snmp jobs
        /// </summary>
        /// <returns>Dictionary using GUID for values as keys, SnmpJobEntry as value</returns>
        public Dictionary<Guid, SnmpJobEntry> GetAllSnmpJobInfos()
        {
            Dictionary<Guid, SnmpJobEntry> result = new Dictionary<Guid, SnmpJobEntry>();

            const string selectCommand = "SELECT [JobID], [NodeID], [EngineID], [JobType] FROM [dbo].[NetFlowSnmpJobs]";

            using (SqlCommand cmd = SqlHelper.GetTextCommand(selectCommand))
            using (var reader = SqlHelper.ExecuteReader(cmd))
            {
                // Columns are read by position, so the order in selectCommand must stay JobID,
                // NodeID, EngineID, JobType. A NULL in any of them makes the typed getter throw,
                // and a repeated JobID makes Dictionary.Add throw.
                while (reader.Read())
                {
                    Guid jobID = reader.GetGuid(0);
                    int nodeId = reader.GetInt32(1);
                    int engineId = reader.GetInt32(2);
                    int jobType = reader.GetInt32(3);

                    result.Add(jobID, new SnmpJobEntry(jobID, nodeId, engineId, jobType));
                }
            }

            return result;
        }


        /// <summary>
        /// Inserts snmp job to database
        /// </summary>
        /// <param name="snmpJobEntry">Description of inserted job</param>
        public void InsertSnmpJob(SnmpJobEntry snmpJobEntry)
        {
            // Rejecting null here raises ArgumentNullException before any parameter is built from
            // the entry's properties.
            if (snmpJobEntry == null)
                throw new ArgumentNullException("snmpJobEntry");

            const string insertCommand = "INSERT INTO [dbo].[NetFlowSnmpJobs] ([JobID], [NodeID], [EngineID], [JobType]) " + 
                                     "VALUES (@JobID, @NodeID, @EngineID, @JobType)";

            using (SqlCommand cmd = SqlHelper.GetTextCommand(insertCommand))
            {
                // Each SnmpJobEntry property fills the matching column. The row's key is
                // snmpJobEntry.Guid, which GetAllSnmpJobInfos later returns as JobID.
                cmd.Parameters.AddWithValue("@JobID", snmpJobEntry.Guid);
                cmd.Parameters.AddWithValue("@NodeID", snmpJobEntry.NodeId);
                cmd.Parameters.AddWithValue("@EngineId", snmpJobEntry.EngineId);
                cmd.Parameters.AddWithValue("@JobType", snmpJobEntry.JobTypeId);

                SqlHelper.ExecuteNonQuery(cmd);    
            }
            
        }

        /// <summary>
        /// Removes info about snmp job from database
        /// </summary>
        /// <param name="jobGuid">Guid of job to remove</param>
        public void RemoveSnmpJob(Guid jobGuid)
        {
            // Only the row whose JobID equals jobGuid is removed. A GUID with no row matches
            // nothing, so zero rows are deleted.
            const string deleteCommand = "DELETE FROM [dbo].[NetFlowSnmpJobs] WHERE JobID=@JobID";

            using (SqlCommand cmd = SqlHelper.GetTextCommand(deleteCommand))
            {
                cmd.Parameters.AddWithValue("@JobID", jobGuid);
                SqlHelper.ExecuteNonQuery(cmd);    
            }
        }
       

    }
}
