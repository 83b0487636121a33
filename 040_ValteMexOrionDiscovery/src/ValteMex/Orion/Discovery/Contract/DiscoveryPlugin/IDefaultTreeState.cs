using ValteMex.Orion.Core.Models.DiscoveredObjects;

namespace ValteMex.Orion.Discovery.Contract.DiscoveryPlugin
{
    public interface IDefaultTreeState
    {
        /// <summary>
        /// Sets which of the plug-in's tree items start selected.
        /// </summary>
        void SetTreeDefaultState(DiscoveredObjectTree treeOfSelection);
    }
}
