using System.Collections.Generic;
using System.Linq;
using ValteMex.Logging;
using ValteMex.NPM.Common;

namespace ValteMex.Orion.NetFlow
{
    /// <summary>
    /// Asks a node, through the NPM business layer's SNMP query, for the description (ifDescr) of an
    /// interface that is not managed, to name it in notifications.
    /// </summary>
    internal class NodeQueryService : INodeQueryService
    {
        private const string IfDescrOid = "1.3.6.1.2.1.2.2.1.2";

        private static readonly Log _log = new Log();
        private readonly INodeCache _nodeCache;

        public NodeQueryService(INodeCache nodeCache)
        {
            _nodeCache = nodeCache;
        }

        /// <summary>The interface's description, or null when the node is unknown or does not answer.</summary>
        public string GetInterfaceCaption(int nodeId, int interfaceIndex)
        {
            Node node;
            if (!_nodeCache.FindNodeAllowCacheRefresh(nodeId, out node))
                return null;

            string oid = IfDescrOid + "." + interfaceIndex;
            using (var npm = NPMBusinessLayerProxy.CreateNPMBusinessLayerProxy(ex => _log.Error("NPM business layer call failed.", ex)))
            {
                Dictionary<string, string> response;
                if (!npm.SNMPQuery("N:" + nodeId, oid, "get", out response) || response == null || response.Count == 0)
                    return null;
                string caption;
                return response.TryGetValue(oid, out caption) ? caption : response.Values.First();
            }
        }
    }
}
