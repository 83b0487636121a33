using System.Collections.Generic;
using ValteMex.Orion.Discovery.Contract.Features;

namespace ValteMex.Orion.Core.DiscoveryPlugin.Features
{
    /// <summary>
    /// The node-level poller types found to fit an endpoint.
    /// </summary>
    public class DiscoveredNodePollers : DiscoveredFeatureBase
    {
        public DiscoveredNodePollers()
        {
            PollerTypes = new List<string>();
        }

        public override string ElementName
        {
            get { return "NodePollers"; }
        }

        public List<string> PollerTypes { get; private set; }
    }
}
