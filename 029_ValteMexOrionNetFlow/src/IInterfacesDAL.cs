/*
 * Inserts a node interface by node id, index and name, finds one by node and index, and maps all
 * known interfaces.
 */
using System.Collections.Generic;

namespace ValteMex.Orion.NetFlow
{
    internal interface IInterfacesDAL
    {
        NodeInterfaceID InsertNodeInterface(int nodeID, int interfaceIndex, string interfaceName);
        bool TryFindNodeInterface(int nodeId, int interfaceIndex, out NodeInterfaceID nodeInterfaceId);
        IDictionary<NodeInterfaceID, NodeInterfaceID> GetAllInterfaces();
    }
}
