using ValteMex.Orion.Core.Common.Models;

namespace ValteMex.Orion.NetFlow.SNMP
{
    internal interface INpmNodeProvider
    {
        Node GetNode(int npmNodeId);
        string GetLegacyEngineName(int engineId);
    }
}
