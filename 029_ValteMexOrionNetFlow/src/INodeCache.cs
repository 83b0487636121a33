/*
 * Finds nodes by IP string or by id, optionally refreshing the cache, and tracks each address's
 * flow type and version. Managed and unmanaged entries expire on separate timeouts, and the cache
 * raises warnings for unmanaged nodes and non-primary IP addresses.
 */
using System;

using ValteMex.Orion.Core.Common.Models;


namespace ValteMex.Orion.NetFlow
{
    internal interface INodeCache
    {
        event UnmanagedNodeEventHandler UnmanagedNodeWarning;
        event UnmanagedNodeEventHandler NonPrimaryIpAddressWarning;
        Node FindNode(String ipAddress);
        bool FindNode(int nodeid, out Node node);
        bool FindNodeAllowCacheRefresh(int nodeid, out Node node);
        void CleanupExpiredNodes(TimeSpan nodeCacheExpireTime, TimeSpan unmanagedNodeCacheExpireTime);
        void SetNodeFlowVersion(string ipAddress, NetFlowType flowType, int version, bool realChange);
        void UpdateFlowVersions();
        void ResetNotifications();
    }
}
