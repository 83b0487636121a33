/*
 * Returns the caption of a node's interface, given its index.
 */
namespace ValteMex.Orion.NetFlow
{
    internal interface INodeQueryService
    {
        string GetInterfaceCaption(int nodeId, int interfaceIndex);
    }
}
