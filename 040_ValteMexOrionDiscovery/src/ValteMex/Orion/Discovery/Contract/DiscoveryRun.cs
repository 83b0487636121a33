using System.Collections.Generic;

namespace ValteMex.Orion.Discovery.Contract
{
    /// <summary>
    /// What one run of the discovery engine found: an endpoint per address that answered.
    /// </summary>
    public class DiscoveryRun
    {
        public DiscoveryRun()
        {
            Endpoints = new List<DiscoveredEndpoint>();
        }

        public List<DiscoveredEndpoint> Endpoints { get; private set; }
    }
}
