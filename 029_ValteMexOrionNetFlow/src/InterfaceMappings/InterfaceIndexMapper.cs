/*
 * Keeps an in-memory map from the interface indexes seen in flow data to SNMP interface indexes,
 * one map per exporter node, and mirrors changes to a database through a DAL. The map is loaded
 * from the DAL at construction, and readers and writers share it under one lock. Adds, updates and
 * removals change memory at once and queue the database write on a single-concurrency work group.
 * The same group runs background discovery: an SNMP subtree query per mapping type, whose first
 * non-empty result is stored before the node is marked AlreadyAsked in a shared state dictionary.
 * When disabled, lookups return the flow index unchanged and writes are ignored.
 */
using System;
using System.Collections.Generic;
using ValteMex.Logging;
using Amib.Threading;
using ValteMex.Orion.NetFlow.Interfaces;
using System.Net;
using ValteMex.Orion.Core.Jobs2;
using ValteMex.Netflow.Strings;
using ValteMex.Orion.Common;
using ValteMex.NPM.Common;

namespace ValteMex.Orion.NetFlow.InterfaceMappings
{
    class InterfaceIndexMapper : IInterfaceIndexMapper
    {
        private static readonly Log log = new Log();

        /// <summary>
        /// The outer key is the node ID; the inner dictionary maps the flow interface index to the
        /// SNMP interface index. Guarded by padlock.
        /// </summary>
        private readonly Dictionary<int, Dictionary<int, int>> indexMappings;
        private readonly object padlock = new object();
        private readonly INetFlowIfIndexMappingDAL indexMappingsDal;
        private readonly IWorkItemsGroup flushMappingWorkGroup;
        private readonly Boolean enabled;
        /// <summary>
        /// Updated here only on the work group thread, under a lock on the dictionary instance
        /// itself rather than padlock.
        /// </summary>
        private Dictionary<int, AutoAddNetflowSourceMappingState> mappingStateDict;
        private INodeCache nodeCache;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="indexMappingDal"> DAL qho reads and writes to the database. </param>
        /// <param name="threadPool"> ThreadPool used to store to the database. </param>
        public InterfaceIndexMapper(bool enabled, INetFlowIfIndexMappingDAL indexMappingDal, ISmartThreadPool threadPool,
            Dictionary<int, AutoAddNetflowSourceMappingState> mappingStateDict, INodeCache nodeCache)
        {
            this.enabled = enabled;
            // When disabled, the DAL, work group, state dictionary and node cache stay null; each
            // public method that would reach them checks enabled and returns first.
            if (enabled)
            {
                if (indexMappingDal == null)
                    throw new ArgumentNullException("indexMappingDal");

                if (threadPool == null)
                    throw new ArgumentNullException("threadPool");

                indexMappingsDal = indexMappingDal;
                // The initial map comes entirely from the database, so lookups work right after
                // construction without waiting for SNMP.
                indexMappings = indexMappingDal.GetAllIfIndexMappings();

                WIGStartInfo wigStartInfo = new WIGStartInfo();
                wigStartInfo.FillStateWithArgs = true;
                wigStartInfo.PostExecuteWorkItemCallback = PostFlushCallback;

                // A concurrency of 1 makes queued flushes, removals and SNMP discoveries run one
                // at a time in queue order, so a removal queued after an update reaches the
                // database after it. PostFlushCallback logs any exception a work item throws.
                flushMappingWorkGroup = threadPool.CreateWorkItemsGroup(1, wigStartInfo);
                this.mappingStateDict = mappingStateDict;

                this.nodeCache = nodeCache;
            }
            else
            {
                // An empty map makes GetSnmpInterfaceIndex fall through to returning its input and
                // makes ContainsInterfaceMappingForNode return false.
                indexMappings = new Dictionary<int, Dictionary<int, int>>();
            }
        }

        #region IInterfaceIndexMapper implementation

        /// <summary>
        /// Method to add or update interface mapping for a specified node.
        /// </summary>
        /// <param name="nodeId"> The CoreNodeID or the NodeID for an SNMP node or an ICMP Node </param>
        /// <param name="indexMapping"> A dictionary obtained from SNMPv1, v2c or v3. </param>
        public void AddOrUpdateInterfaceMappingForNode(int nodeId, Dictionary<int, int> indexMapping)
        {
            // The null check comes before the enabled check, so a null mapping throws even when
            // the mapper is disabled.
            if (indexMapping == null)
                throw new ArgumentNullException("indexMapping");

            if (!enabled)
                return;

            log.DebugFormat("Add / update interface mapping for node: {0}, indexMapping count: {1}", nodeId, indexMapping.Count);
            // The caller's dictionary is stored by reference, not copied, so later changes the
            // caller makes to it show up in lookups. The database flush is queued after the lock
            // is released and reads the map again when it runs, so it writes whatever is current
            // at that moment.
            lock (padlock)
            {

                // We know that we are updating
                if (indexMappings.ContainsKey(nodeId))
                {
                    indexMappings[nodeId] = indexMapping;
                }

                // We know that we are adding
                else
                {
                    indexMappings.Add(nodeId, indexMapping);
                }
            }

            // Flush to the database
            flushMappingWorkGroup.QueueWorkItem(FlushMappingForNode, nodeId);
            log.DebugFormat("Add / update interface done.");
        }

        /// <summary>
        /// Retrieves the index mapping for the specified NodeId (exporter).
        /// </summary>
        /// <param name="nodeId"> The CoreNodeID or the NodeID for an SNMP node. </param>
        /// <param name="flowInterfaceIndex"> The index sent from the node. </param>
        /// <returns></returns>
        public int GetSnmpInterfaceIndex(int nodeId, int flowInterfaceIndex)
        {
            if (!enabled)
                return flowInterfaceIndex;

            // The lock is needed because the work group thread can replace entries while other
            // threads read them.
            lock (padlock)
            {
                Dictionary<int, int> interfaceMapping;
                int ifIndex;
                
                // Falls back to the flow index when either the node or the index is unknown. For
                // example, if node 5 maps {3→12}, index 3 becomes 12 but index 4 is returned
                // unchanged.
                if (indexMappings.TryGetValue(nodeId, out interfaceMapping) &&
                    interfaceMapping.TryGetValue(flowInterfaceIndex, out ifIndex))
                {

                    return ifIndex;
                }
            }

            // Return the flowInterfaceIndex if we have no mapping for it.
            return flowInterfaceIndex;
        }

        /// <summary>
        /// Removes the mapping for a node.
        /// </summary>
        /// <param name="nodeId"> The ObjectId of the node that exports flows. </param>
        public void RemoveInterfaceMappingForNode(int nodeId)
        {
            if (!enabled)
                return;

            log.DebugFormat("Removing interface mappings for Node ID: {0}", nodeId);
            lock (padlock)
            {

                // Removing an absent node is a no-op in memory, but the database removal below is
                // still queued.
                indexMappings.Remove(nodeId);
            }

            flushMappingWorkGroup.QueueWorkItem(RemoveMappingForNode, nodeId);
            log.DebugFormat("Interface mapping removed.");
        }

        /// <summary>
        /// Checks whether or not there is a mapping for a specified node.
        /// </summary>
        /// <param name="nodeId"> The node to check for. </param>
        /// <returns></returns>
        public bool ContainsInterfaceMappingForNode(int nodeId)
        {
            lock (padlock)
            {
                return indexMappings.ContainsKey(nodeId);
            }
        }

        #endregion


        #region flushing and removing mappings

        private void RemoveMappingForNode(int nodeId)
        {
            log.DebugFormat("Removing interface index mapping for node {0}.", nodeId);
            indexMappingsDal.RemoveIndexMappingForNode(nodeId);
        }

        private void FlushMappingForNode(int nodeId)
        {
            log.DebugFormat("Flushing interface index mapping for node {0}.", nodeId);
            Dictionary<int, int> interfaceMapping;
            lock (padlock)
            {
                // If the node was removed between queuing and running, TryGetValue leaves
                // interfaceMapping null, and that null is what gets passed to the DAL.
                indexMappings.TryGetValue(nodeId, out interfaceMapping);
            }

            indexMappingsDal.InsertOrUpdateIndexMappingForNode(nodeId, interfaceMapping);
        }

        /// <summary>
        /// Exceptions from any work item of this group end up here and are only logged. This
        /// includes the rethrow in GetIfMappingAndUpdateStateDictInThread.
        /// </summary>
        private void PostFlushCallback(IWorkItemResult wir)
        {
            if (wir.Exception != null)
                log.ErrorFormat("Error during interface index flushing. {0}", wir.Exception);
        }

        #endregion

        public void GetIfMappingAndUpdateStateDictAsync(int nodeId)
        {
            if (!enabled)
                return;

            // Queued on the same group as the flushes, so discovery never runs in parallel with a
            // database write from this mapper.
            flushMappingWorkGroup.QueueWorkItem(GetIfMappingAndUpdateStateDictInThread, nodeId);
        }

        private void GetIfMappingAndUpdateStateDictInThread(int nodeId)
        {
            try
            {
                var intIfMapping = GetInterfacesMapping(nodeId);
                if (intIfMapping == null)
                {
                    log.InfoFormat("No interface mapping retrieved for NodeID '{0}'.", nodeId);
                }
                else
                {
                    log.InfoFormat("Interface mapping retrieved for NodeID '{0}', contains '{1}' entries.", nodeId,
                        intIfMapping.Count);
                }
                // Every no-result path of GetInterfacesMapping returns an empty dictionary rather
                // than null. An empty result is therefore stored too, which makes
                // ContainsInterfaceMappingForNode true and queues a flush of an empty mapping.
                this.AddOrUpdateInterfaceMappingForNode(nodeId, intIfMapping);
            }
            catch(Exception e)
            {
                log.ErrorFormat("Retrieve interface mapping for NodeID '{0}' failed, state will change to AlreadyAsked. Exception: {1}", nodeId, e);
                throw;
            }
            finally
            {
                // The finally block marks the node AlreadyAsked on success and on failure alike,
                // so after any discovery attempt the state no longer holds its earlier value.
                lock (this.mappingStateDict)
                {
                    log.InfoFormat("MappingStateDict contains value for node {0}, changing state to AlreadyAsked and returning.", nodeId);
                    this.mappingStateDict[nodeId] = AutoAddNetflowSourceMappingState.AlreadyAsked;
                }
            }
            // Reached only on success; a failure rethrows after the finally block has run.
            log.Debug("Returning from UnmanagedInterfaceNameResolved");
        }

        private void HandleNpmBusinessLayerException(Exception exception)
        {
            log.Error(exception);
        }

        /// <summary>
        /// Returns null when the business layer reports that the query failed. Exceptions from
        /// creating the proxy or running the query are logged and rethrown; the proxy also reports
        /// errors to HandleNpmBusinessLayerException.
        /// </summary>
        private Dictionary<string, string> SnmpQuery(int nodeId, string oid)
        {
            try
            {
                using (var npmbl = NPMBusinessLayerProxy.CreateNPMBusinessLayerProxy(HandleNpmBusinessLayerException))
                {
                    Dictionary<string, string> result;
                    // The node is addressed as "N:" followed by its ID.
                    if (npmbl.SNMPQuery("N:" + nodeId, oid, "getsubtree", out result))
                    {
                        return result;
                    }
                }
            }
            catch (Exception exception)
            {
                log.Error(string.Format("Unable to perform SNMP query for node ID:{0} and OID:{1}", nodeId, oid ?? string.Empty), exception);
                throw (exception);
            }

            return null;
        }

        private Dictionary<int, int> GetInterfacesMapping(int nodeId)
        {
            Node node;
            // Nodes the cache cannot find, even after a refresh, and ICMP nodes get an empty
            // mapping without any SNMP query.
            if (!this.nodeCache.FindNodeAllowCacheRefresh(nodeId, out node))
            {
                log.InfoFormat("Node: '{0}' with ID: could not find node in cache.", nodeId);
                log.InfoFormat("GetInterfacesMapping has found no mapping for node {0}", nodeId);
                return new Dictionary<int, int>();
            }

            if (node.IsIcmp)
            {
                log.InfoFormat("Node: '{0}' with ID: {1} is ICMP, returning no interface mapping.", node.IPAddress, nodeId);
                log.InfoFormat("GetInterfacesMapping has found no mapping for node {0}", nodeId);
                return new Dictionary<int, int>();
            }

            // Mapping types are tried in the order the Values collection yields them. The first
            // type whose built mapping has entries wins, and later types are not queried.
            foreach (IInterfaceMappingType interfaceMappingType in InterfaceMappingsSnmpProcessor.InterfaceMappingTypes.Values)
            {
                log.DebugFormat("GetInterfacesMapping for interfaceMappingType:{0} and node:{1}", interfaceMappingType.GetType().Name, nodeId);


                var oid = interfaceMappingType.GetSnmpRequest().OID;
                log.DebugFormat("OID returned from SNMP request is {0}", oid);

                var interfaceMappingStrings = SnmpQuery(nodeId, oid);
                if (log.IsVerboseEnabled && interfaceMappingStrings != null) { 

                    log.Verbose("Interface mapping strings retruned from SNMP query are:");
                    foreach (var kvp in interfaceMappingStrings)
                    { 
                        log.VerboseFormat("{0} - {1}", kvp.Key, kvp.Value);
                    }
                
                }


                // A null result (query reported failure) and an empty result both skip to the next
                // type.
                if (interfaceMappingStrings != null && interfaceMappingStrings.Count > 0)
                {

                    var snmpResult = new SnmpResult();
                    snmpResult.ResultType = SnmpResultType.Success;

                    foreach (var kvp in interfaceMappingStrings)
                    {
                        if (log.IsVerboseEnabled)
                            log.VerboseFormat("Adding OID to SNMP result: {0}, {1}", oid + "." + kvp.Key, kvp.Value);
                        
                        // Each result key is treated as a suffix under the queried OID to rebuild
                        // full OIDs for the SnmpResult; for example, base "1.2" and key "7" give
                        // "1.2.7".
                        snmpResult.OIDs.Add(new SnmpOID(oid + "." + kvp.Key, kvp.Value, null));
                        log.DebugFormat("Added SNMP OID with Key:{0} to result.", kvp.Key);
                    }
                    
                    log.Debug("Building interface mapping from SNMP result");
                    // If a type's builder returns null or an empty map, the loop falls through to
                    // the next type.
                    var intIfMapping = interfaceMappingType.BuildInterfaceMappingFromSnmpResult(snmpResult);

                    if (intIfMapping != null && intIfMapping.Count > 0)
                    {
                        log.InfoFormat("GetInterfacesMapping returns '{0}' entries for type '{1}'. Node: {2}.", intIfMapping.Count, interfaceMappingType.GetType().Name, nodeId);
                        return intIfMapping;
                    }

                    log.DebugFormat("Building interface mapping failed for type '{0}', trying next type...", interfaceMappingType.GetType().Name);

                }

                else
                { 
                    
                    log.DebugFormat("No interface mapping returned for type '{0}'", interfaceMappingType.GetType().Name);
                }
            }

            log.InfoFormat("GetInterfacesMapping has found no mapping for node {0}", nodeId);

            // Returned only when no type produced any entries.
            return new Dictionary<int, int>();
        }

        /// <summary>
        /// True only when the lookup changes the index. A stored entry that maps an index to itself
        /// gives false, as does any call while the mapper is disabled.
        /// </summary>
        public bool ContainsInterfaceMappingIndexForNode(int nodeId, int flowInterfaceIndex)
        {
            return GetSnmpInterfaceIndex(nodeId, flowInterfaceIndex) != flowInterfaceIndex;
        }
    }
}
