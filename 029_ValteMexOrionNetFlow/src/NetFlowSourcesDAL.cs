/*
 * Reads node and interface monitoring state from swsp_NetFlowSourcesGetAllMonitoredInterfaces into
 * lookup dictionaries and writes last-seen times for flow sources. Both GetAllMonitoredInterfaces
 * overloads apply the same row rules; the larger one also maps nodes to engines and node interface
 * indexes to interface ids. UpdateTime filters interfaces through a shared
 * WorkDuplicationController, stages the kept ones in a temp table, and returns those the stored
 * procedure reports. The static methods flag one interface as monitored and move CBQoS last times
 * forward in chunks.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using ValteMex.Netflow.Common;
using ValteMex.Logging;
using ValteMex.Orion.Common;
using ValteMex.Orion.NetFlow.JobEngineSupport;
using ValteMex.Orion.NetFlow.PropertyAccessors;
using ValteMex.JobEngine;

namespace ValteMex.Orion.NetFlow
{
    internal class NetFlowSourcesDAL : INetFlowSourcesDAL
    {
        #region GetAllMonitoredInterfaces
        // monitored == assigned to an App, strictly monitored interface, not the one monitored as a consequence other way (through CBQoS)

        public void GetAllMonitoredInterfaces(out IDictionary<int, bool> monitoredNodeIds, out IDictionary<int, bool> monitoredInterfaceIds, out IDictionary<int, bool> monitoredCBQoSNodeIds, out IDictionary<int, bool> monitoredCBQoSInterfaceIds)
        {
            // Row columns: 0 node id, 1 interface id, 2 a nullable monitored flag, 3 a nullable
            // CBQoS flag, and 4 a flag read only when column 2 is set. A row enters the node and
            // interface maps only when column 2 or column 4 is true, storing column 2. Example:
            // node 7 with interface 10 (col 2 false, col 4 true) and interface 11 (col 2 true)
            // gives node 7 true, 10 false, 11 true.
            Dictionary<int, bool> hshNodeIds = new Dictionary<int, bool>();
            Dictionary<int, bool> hshInterfaceIds = new Dictionary<int, bool>();
            Dictionary<int, bool> hshCBQosNodeIds = new Dictionary<int, bool>();
            Dictionary<int, bool> hshCBQosInterfaceIds = new Dictionary<int, bool>();

            string sql = "EXEC dbo.swsp_NetFlowSourcesGetAllMonitoredInterfaces";

            using (SqlCommand cmd = SqlHelper.GetTextCommand(sql))
            using (IDataReader reader = SqlHelper.ExecuteReader(cmd))
            {
                while (reader.Read())
                {
                    int t_nodeId = reader.GetInt32(0);
                    int t_interfaceId = reader.GetInt32(1);

                    bool monitored;
                    bool monitoredCbQoS;
                    // if the final value would be true we do not need to process
                    if (!reader.IsDBNull(2))
                    {
                        monitored = reader.GetBoolean(2);
                        monitoredCbQoS = reader.GetBoolean(4);

                        // can't be the node monitored only through unmonitored and disabled interface
                        if (monitored || !monitored && monitoredCbQoS != false)
                        {
                            // if the node was not evaluated yet put the value into collection
                            if (!hshNodeIds.ContainsKey(t_nodeId))
                            {
                                hshNodeIds[t_nodeId] = monitored;
                            }
                            // if the evaluated value is false concrete interface could be true, so we need to make sure it is true for node
                            else if (monitored)
                            {
                                // true has precedence over false
                                hshNodeIds[t_nodeId] = true;
                            }

                            hshInterfaceIds[t_interfaceId] = monitored;
                        }
                    }

                    // Every row feeds the CBQoS maps whatever its column 2. A NULL in column 3
                    // counts as false, and a node is true if any of its interfaces is.
                    bool monitoredCBQoS = !reader.IsDBNull(3) && reader.GetBoolean(3);

                    if (!hshCBQosNodeIds.ContainsKey(t_nodeId))
                    {
                        hshCBQosNodeIds[t_nodeId] = monitoredCBQoS;
                    }
                    else if (monitoredCBQoS)
                    {
                        // true has precedence over false
                        hshCBQosNodeIds[t_nodeId] = true;
                    }
                    // An interface id seen in several rows keeps the last row's value.
                    hshCBQosInterfaceIds[t_interfaceId] = monitoredCBQoS;
                }
            }

            monitoredNodeIds = hshNodeIds;
            monitoredInterfaceIds = hshInterfaceIds;
            monitoredCBQoSNodeIds = hshCBQosNodeIds;
            monitoredCBQoSInterfaceIds = hshCBQosInterfaceIds;
        }

        /// <summary>
        /// Applies the same rules as the overload above, and also reads column 5 as the engine id
        /// and column 6 as the interface index.
        /// </summary>
        public void GetAllMonitoredInterfaces(out IDictionary<int, bool> monitoredNodeIds, out IDictionary<int, bool> monitoredInterfaceIds, out IDictionary<int, bool> monitoredCBQoSNodeIds, out IDictionary<int, bool> monitoredCBQoSInterfaceIds, out IDictionary<int, int> nodeIdsToEngineIds, out IDictionary<Tuple<int, int>, int> nodeInterfaceIndexToInterfaceIds)
        {
            Dictionary<int, bool> hshNodeIds = new Dictionary<int, bool>();
            Dictionary<int, bool> hshInterfaceIds = new Dictionary<int, bool>();
            Dictionary<int, bool> hshCBQosNodeIds = new Dictionary<int, bool>();
            Dictionary<int, bool> hshCBQosInterfaceIds = new Dictionary<int, bool>();
            Dictionary<int, int> nodeIds = new Dictionary<int, int>();
            Dictionary<Tuple<int, int>, int> interfaceIndextToInterfaceIds = new Dictionary<Tuple<int, int>, int>();

            string sql = "EXEC dbo.swsp_NetFlowSourcesGetAllMonitoredInterfaces";

            using (SqlCommand cmd = SqlHelper.GetTextCommand(sql))
            using (IDataReader reader = SqlHelper.ExecuteReader(cmd))
            {
                while (reader.Read())
                {
                    int t_nodeId = reader.GetInt32(0);
                    int t_interfaceId = reader.GetInt32(1);
                    // GetInt32 is called on every row, so columns 5 and 6 must not be NULL.
                    int t_engineId = reader.GetInt32(5);
                    int t_interfaceIndex = reader.GetInt32(6);

                    bool monitored;
                    bool monitoredCbQoS;
                    // if the final value would be true we do not need to process
                    if (!reader.IsDBNull(2))
                    {
                        monitored = reader.GetBoolean(2);
                        monitoredCbQoS = reader.GetBoolean(4);

                        // can't be the node monitored only through unmonitored and disabled interface
                        if (monitored || !monitored && monitoredCbQoS != false)
                        {
                            // if the node was not evaluated yet put the value into collection
                            if (!hshNodeIds.ContainsKey(t_nodeId))
                            {
                                hshNodeIds[t_nodeId] = monitored;
                            }
                            // if the evaluated value is false concrete interface could be true, so we need to make sure it is true for node
                            else if (monitored)
                            {
                                // true has precedence over false
                                hshNodeIds[t_nodeId] = true;
                            }

                            hshInterfaceIds[t_interfaceId] = monitored;
                        }
                    }

                    bool monitoredCBQoS = !reader.IsDBNull(3) && reader.GetBoolean(3);

                    if (!hshCBQosNodeIds.ContainsKey(t_nodeId))
                    {
                        hshCBQosNodeIds[t_nodeId] = monitoredCBQoS;
                    }
                    else if (monitoredCBQoS)
                    {
                        // true has precedence over false
                        hshCBQosNodeIds[t_nodeId] = true;
                    }
                    hshCBQosInterfaceIds[t_interfaceId] = monitoredCBQoS;

                    // other additions
                    nodeIds[t_nodeId] = t_engineId;
                    // Each node keeps the engine id of its last row, and each (node id, interface
                    // index) pair maps to its interface id, with the last row winning.
                    interfaceIndextToInterfaceIds[Tuple.Create(t_nodeId, t_interfaceIndex)] = t_interfaceId;
                }
            }

            monitoredNodeIds = hshNodeIds;
            monitoredInterfaceIds = hshInterfaceIds;
            monitoredCBQoSNodeIds = hshCBQosNodeIds;
            monitoredCBQoSInterfaceIds = hshCBQosInterfaceIds;
            nodeIdsToEngineIds = nodeIds;
            nodeInterfaceIndexToInterfaceIds = interfaceIndextToInterfaceIds;
        }
        #endregion

        /// <summary>
        /// Built with a 20-second TimeSpan and kept for the instance's lifetime, so its CanWork
        /// answers depend on earlier UpdateTime calls on this instance; it is also the lock object.
        /// </summary>
        private readonly WorkDuplicationController updateTimeCntr = new WorkDuplicationController(new TimeSpan(0, 0, 20));

        #region UpdateTime

        /// <summary>
        /// Returns the incoming values whose interface id the stored procedure reads back; ids
        /// refused by CanWork are never sent. Duplicate ids collapse to the last entry, which keeps
        /// the temp table's primary key from seeing repeats.
        /// </summary>
        public List<NodeInterfaceID> UpdateTime(IList<NodeInterfaceID> interfaceIds)
        {
            var inputInterfaceIds = new Dictionary<int, NodeInterfaceID>();

			var retVal = new List<NodeInterfaceID>();

            // The lock serializes only the CanWork checks of concurrent callers; the database work
            // runs outside it.
            lock (updateTimeCntr)
            {
                foreach (var interfaceId in interfaceIds)
                {
                    if (updateTimeCntr.CanWork(interfaceId.InterfaceId))
                    {
                        inputInterfaceIds[interfaceId.InterfaceId] = interfaceId;
                    }
                }
            }

            using (SqlConnection conn = DatabaseFunctions.CreateConnection())
            {
                // #Interfaces exists only in this connection's session, so the bulk copy, the
                // procedure and the drop must all use conn.
                using (SqlCommand cmdCreateSourceRows = new SqlCommand("CREATE TABLE #Interfaces\r\n(\r\nInterfaceID int NOT NULL PRIMARY KEY\r\n)", conn))
                {
                    cmdCreateSourceRows.ExecuteNonQuery();
                }

                using (SqlBulkCopy bc = new SqlBulkCopy(conn))
                {
                    bc.BulkCopyTimeout = 0;
                    bc.DestinationTableName = "#Interfaces";
                    
                    // Only InterfaceID is copied from each kept value. With none kept, no rows are
                    // written, but the procedure still runs.
                    using (var reader = new EnumerableDataReader<NodeInterfaceID>(new SingleTypeAccessor<NodeInterfaceID>().AddColumn("InterfaceID", o => o.InterfaceId), inputInterfaceIds.Values ))
                    {
                        bc.WriteToServer(reader);
                    }
                }

                using (SqlCommand cmd = new SqlCommand("swsp_NetFlowSourcesUpdLastTime", conn))
                {
                    cmd.CommandType = CommandType.StoredProcedure;

                    using (var foundEntities = cmd.ExecuteReader())
                    {
						while (foundEntities.Read())
					    {
							NodeInterfaceID result;
							// Ids returned by the procedure that were not sent are skipped.
							if (inputInterfaceIds.TryGetValue(foundEntities.GetInt32(0), out result))
							{
								retVal.Add(result);
							}
					    }
                    }

                    // The command is reused as plain text to drop the temp table after the reader
                    // is closed.
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = "DROP TABLE #Interfaces";
                    cmd.ExecuteNonQuery();
                }
            }

			return retVal;
        }

        public static bool SetInterfaceMonitored(int interfaceID)
        {
            var retVal = false;

            using (SqlCommand cmd = SqlHelper.GetStoredProcCommand("swsp_NetFlowSourcesUpdEnabled"))
            {
                cmd.Parameters.Add("@interfaceID", SqlDbType.Int).Value = interfaceID;
                var updated = new SqlParameter("@Updated", SqlDbType.Bit, 1) { Direction = ParameterDirection.Output };
                cmd.Parameters.Add(updated);
                SqlHelper.ExecuteNonQuery(cmd);
                retVal = (bool)updated.Value;
            }

            return retVal;
        }

        public static void UpdateCbqosLastTime(DateTime lastTime, IEnumerable<int> interfaceIds)
        {
            if (interfaceIds == null)
            {
                throw new ArgumentNullException("interfaceIds");
            }

            // Ids are grouped by JoinIds with a size argument of 500, and each chunk is spliced
            // into the IN list of its own UPDATE on one shared connection.
            var idChunks = SqlStorageHelper.JoinIds(interfaceIds, 500);
            using (var sqlCon = DatabaseFunctions.CreateConnection())
            {
                foreach (var idChunk in idChunks)
                {
                    // The WHERE clause only moves cbQoSLastTime forward. A NULL is read as a fixed
                    // early date, so any later lastTime overwrites it, while a stored time equal
                    // to or after lastTime is left alone.
                    var sql = string.Format(@"UPDATE [NetFlowSources] SET cbQoSLastTime = @lastTime
                WHERE InterfaceID IN ({0}) AND ISNULL(NetFlowSources.cbQoSLastTime, CONVERT(datetime, '01.01.1900', 104)) < @lastTime",
                        idChunk);
                    using (var sqlCmd = new SqlCommand(sql, sqlCon))
                    {
                        sqlCmd.Parameters.Add("@lastTime", SqlDbType.SmallDateTime).Value = lastTime;
                        sqlCmd.ExecuteNonQuery();
                    }
                }
            }
        }
        #endregion

    }
}
