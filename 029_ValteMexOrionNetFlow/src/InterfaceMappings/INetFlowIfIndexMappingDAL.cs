/*
 * Loads every node's interface index map keyed by node id, and inserts, updates or removes one
 * node's map.
 */
using System.Collections.Generic;

namespace ValteMex.Orion.NetFlow.InterfaceMappings
{
    internal interface INetFlowIfIndexMappingDAL
    {
        Dictionary<int, Dictionary<int, int>> GetAllIfIndexMappings();
        void InsertOrUpdateIndexMappingForNode(int nodeId, Dictionary<int, int> indexMapping);
        void RemoveIndexMappingForNode(int nodeId);
    }
}
