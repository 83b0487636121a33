/*
 * Answers whether nodes, interfaces and interface indexes are monitored, with separate CBQoS
 * checks. It also lists monitored node ids, maps nodes to engines and reports whether the license
 * limit is reached. The cache is kept current through RefreshCache, AddToCache, time updates and
 * expiry cleanup, and it raises InterfaceAdded with an UnmonitoredInterfaceNodeWarningEventArgs.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace ValteMex.Orion.NetFlow
{
    internal interface IMonitoredNodeCache
    {
        bool IsNodeMonitored(NodeInterfaceID rxInterface, NodeInterfaceID txInterface);
        bool IsNodeMonitored(int nodeId);
        bool IsInterfaceMonitored(int interfaceId);
        bool IsInterfaceManualyUnmonitored(int interfaceId);
        bool IsNodeCbqosMonitored(int nodeId);
        bool IsInterfaceCbqosMonitored(int interfaceId);
        bool IsInterfaceIndexCbqosMonitored(int nodeId, int interfaceIndex);
        bool TryGetCbqosInterfaceId(int nodeId, int interfaceIndex, out int interfaceId);
        IEnumerable<int> GetAllMonitoredNodeIds();
        IEnumerable<int> GetAllCbqosMonitoredNodeIds();
        bool TryGetNodeEngineID(int nodeID, out int engineID);
        void CleanupCache(TimeSpan monitoredNodeCacheExpireTimeMinutes);
        void UpdateTime(IList<NodeInterfaceID> interfaceIds);
        event EventHandler<UnmonitoredInterfaceNodeWarningEventArgs> InterfaceAdded;
        void RefreshCache();
        bool AddToCache(int interfaceId);
        bool IsLicenseLimitReached { get; }
    }
}
