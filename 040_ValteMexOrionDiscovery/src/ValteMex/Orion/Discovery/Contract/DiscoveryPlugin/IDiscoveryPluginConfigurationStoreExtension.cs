using System.Collections.Generic;
using ValteMex.Orion.Core.Common.Models;

namespace ValteMex.Orion.Discovery.Contract.DiscoveryPlugin
{
    /// <summary>
    /// A plug-in that keeps part of a profile's configuration in its own tables.
    /// </summary>
    public interface IDiscoveryPluginConfigurationStoreExtension
    {
        void LoadDiscoveryConfiguration(DiscoveryConfiguration configuration);

        /// <summary>
        /// Stores the plug-in's part and returns the IDs of the credentials it uses.
        /// </summary>
        IEnumerable<int> StoreDiscoveryConfiguration(DiscoveryConfiguration configuration);
    }
}
