/*
 * Identifies SNMP volume polling to the shared polled-entity base with a regular-expression poller
 * type that matches values starting with V. and later containing .Snmp.
 */
namespace ValteMex.Orion.Core.Discovery.PolledEntities
{
    public class PolledSnmpVolume : PolledEntityBase
    {
        protected override string PollerTypeIdentifier
        {
            get { return @"^V\..*\.Snmp"; } 
        }
    }
}
