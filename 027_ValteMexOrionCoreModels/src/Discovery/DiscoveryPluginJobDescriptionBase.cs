using System;

namespace ValteMex.Orion.Core.Models.Discovery
{
    /// <summary>
    /// Base class for plugin job description.
    /// Plugins job descriptions are used for plugins synchronization.
    /// </summary>
    [Serializable]
    public abstract class DiscoveryPluginJobDescriptionBase
    {
    }
}
