using System.Collections.Generic;
using ValteMex.Orion.Core.Models.DiscoveredObjects;
using ValteMex.Orion.Core.Models.Discovery;

namespace ValteMex.Orion.Discovery.Contract.DiscoveryPlugin
{
    /// <summary>
    /// What the business layer asks of a plug-in about results against what is already managed.
    /// </summary>
    public interface IBussinessLayerPostProcessing
    {
        /// <summary>
        /// Selects the tree items that are already managed on the node.
        /// </summary>
        void GetDiscoveredResourcesManagedStatus(DiscoveredObjectTree treeOfSelection, int nodeID);

        /// <summary>
        /// Makes the node's managed resources follow the tree's selection; returns messages with counts
        /// of what could not be done.
        /// </summary>
        Dictionary<string, int> UpdateDiscoveredResourcesManagedStatus(DiscoveredObjectTree treeOfSelection, int nodeID);

        /// <summary>
        /// The plug-in's result without what the profile's ignore list holds, or null when there is nothing to filter.
        /// </summary>
        DiscoveryPluginResultBase FilterOutItemsFromIgnoreList(DiscoveryResultBase pluginResultBase);
    }
}
