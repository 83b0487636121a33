/*
 * Its pattern claims only poller types starting with N.Topology_Layer3.SNMP.
 */
namespace ValteMex.Orion.Core.Discovery.PolledEntities
{
    public class PolledTopologyLayer3 : PolledEntityBase
    {
        protected override string PollerTypeIdentifier
        {
            get { return @"^N\.Topology_Layer3\.SNMP\..*"; }
        }
    }
}
