using ValteMex.Orion.Core.Models.Discovery;
using ValteMex.Orion.Core.Models.OldDiscoveryModels;

namespace ValteMex.Orion.Discovery.Contract.DiscoveryPlugin
{
    /// <summary>
    /// A plug-in that can read results of the old scheduled discovery.
    /// </summary>
    public interface IScheduledResultConvertor
    {
        DiscoveryPluginResultBase CreatePluginResultFromOldDiscoveryResult(DiscoveryResult oldResult);
    }
}
