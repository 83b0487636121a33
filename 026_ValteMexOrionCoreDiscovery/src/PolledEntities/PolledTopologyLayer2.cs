/*
 * Its pattern claims poller types that start with N.Topology_ followed by Vlans, PortsMap, Layer2,
 * CDP or LLDP and then .SNMP.
 */
namespace ValteMex.Orion.Core.Discovery.PolledEntities
{
    public class PolledTopologyLayer2 : PolledEntityBase
    {
        protected override string PollerTypeIdentifier
        {
            get{return @"^N\.Topology_Vlans\.SNMP\..*|^N\.Topology_PortsMap\.SNMP\..*|^N\.Topology_Layer2\.SNMP\..*|^N\.Topology_CDP\.SNMP\..*|^N\.Topology_LLDP\.SNMP\..*";}
        }
    }
}
