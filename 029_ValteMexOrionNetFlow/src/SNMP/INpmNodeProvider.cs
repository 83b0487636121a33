/*
 * Looks up a node model by NPM node ID and a legacy engine name by engine ID.
 */
using ValteMex.Orion.Core.Common.Models;

namespace ValteMex.Orion.NetFlow.SNMP
{
    using Node = ValteMex.Orion.Core.Common.Models.Node;
    internal interface INpmNodeProvider
    {
        Node GetNode(int npmNodeId);
        string GetLegacyEngineName(int engineId);
    }
}
