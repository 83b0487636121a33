/*
 * Inserts or finds a node by IP, lists managed nodes keyed by IP string, and saves node flow
 * versions.
 */
using System.Collections.Generic;

namespace ValteMex.Orion.NetFlow
{
    internal interface INodesDAL
    {
        Node InsertNode(string ipAddress, bool unmanaged);
        bool TryFindNode(string ipAddress, out Node node);
        IDictionary<string, Node> GetAllNTAManagedNodes();
        void UpdateNodeFlowVersions(IEnumerable<Node> nodeIdFlowVersionList);
    }
}
