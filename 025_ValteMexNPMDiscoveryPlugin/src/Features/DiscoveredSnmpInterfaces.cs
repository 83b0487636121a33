/*
 * Carries the SNMP interfaces found during discovery as a discovered feature named
 * "SnmpInterfaces". The constructor starts the list empty, so items can be added without a null
 * check, though the setter can replace the list.
 */
using System.Collections.Generic;
using ValteMex.NPM.Common.Models.Discovery;
using ValteMex.Orion.Discovery.Contract.Features;

namespace ValteMex.NPM.DiscoveryPlugin.Features
{
    public class DiscoveredSnmpInterfaces : DiscoveredFeatureBase
    {
        public const string SnmpInterfacesFeatureName = "SnmpInterfaces";

        public DiscoveredSnmpInterfaces()
        {
            Interfaces = new List<DiscoveredInterface>();
        }

        public override string ElementName
        {
            get { return SnmpInterfacesFeatureName; }
        }

        public List<DiscoveredInterface> Interfaces { get; set; }
    }
}
