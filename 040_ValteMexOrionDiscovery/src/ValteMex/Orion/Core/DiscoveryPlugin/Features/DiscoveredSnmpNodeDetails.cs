using ValteMex.Orion.Core.Models.DiscoveredObjects;
using ValteMex.Orion.Discovery.Contract.Features;

namespace ValteMex.Orion.Core.DiscoveryPlugin.Features
{
    /// <summary>
    /// The node an endpoint is, as its SNMP system group describes it.
    /// </summary>
    public class DiscoveredSnmpNodeDetails : DiscoveredFeatureBase
    {
        public override string ElementName
        {
            get { return "SnmpNodeDetails"; }
        }

        public DiscoveredNode Node { get; set; }
    }
}
