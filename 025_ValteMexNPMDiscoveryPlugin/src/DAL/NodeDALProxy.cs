/*
 * Passes node lookups by ID straight through to the static NodeDAL.GetNode.
 */
using ValteMex.Orion.Core.Common;
using ValteMex.Orion.Core.Common.Models;

namespace ValteMex.NPM.DiscoveryPlugin.DAL
{
	internal class NodeDALProxy : INodeDALProxy
	{
		public Node GetNode(int nodeId)
		{
			return NodeDAL.GetNode(nodeId);
		}
	}
}
