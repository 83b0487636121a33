/*
 * Named plugin that builds a string of discovered object names from a discovery result and a node
 * ID.
 */
using ValteMex.Orion.Core.Models.Discovery;

namespace ValteMex.Orion.Web.Discovery.Results
{
	public interface IDiscoveryPreviewResultsPlugin
	{
		string Name { get; }
		string DiscoveredObjectNames(DiscoveryResultBase discoveryPluginResult, int nodeId);
	}
}
