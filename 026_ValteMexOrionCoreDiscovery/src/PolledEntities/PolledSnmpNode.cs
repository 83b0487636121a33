/*
 * Identifies its poller type by a pattern: text starting with "N." and later containing ".Snmp".
 */
namespace ValteMex.Orion.Core.Discovery.PolledEntities
{
    public class PolledSnmpNode : PolledEntityBase
    {
        protected override string PollerTypeIdentifier
        {
            get { return @"^N\..*\.Snmp"; }
        }
    }
}
