/*
 * Supplies one column of discovery preview results. Its Name is a localized resource string. For a
 * given node id, it returns the subtype of the matching node found in the core discovery plugin
 * result.
 */
using ValteMex.Orion.Core.Common.Models;
using ValteMex.Orion.Core.Models.Discovery;
using ValteMex.Orion.Core.Strings;
namespace ValteMex.Orion.Web.Discovery.Results
{
    class DiscoveryPreviewResultsPollingMethodPlugin : IDiscoveryPreviewResultsPlugin
    {
        public string Name
        {
            get { return ValteMex.Orion.Core.Strings.Resources.DiscoveryWizardResultsStep_5; }
        }

        public string DiscoveredObjectNames(DiscoveryResultBase discoveryPluginResult, int nodeId)
        {
            CoreDiscoveryPluginResult pluginResult = discoveryPluginResult.GetPluginResultOfType<CoreDiscoveryPluginResult>(); 
            // This is a linear scan where the first node with a matching NodeID wins. If no node
            // matches, the text of the default NodeSubType value is returned.
            foreach (var node in pluginResult.DiscoveredNodes)
            {
                if (node.NodeID == nodeId)
                {
                    return node.SubType.ToString(); 
                }
            }
            return default(NodeSubType).ToString(); 
        }
    }
}
