/*
 * Declares one lookup that returns the Node for a node ID.
 */
#region Using Statements


using ValteMex.Orion.Core.Models.Discovery;
using ValteMex.Orion.Core.Common.Models;

#endregion

namespace ValteMex.NPM.DiscoveryPlugin.DAL
{
    interface INodeDALProxy
    {
        Node GetNode(int nodeId);
    }
}
