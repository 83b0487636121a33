/*
 * Identifies its poller type by a pattern: text starting with "N." and later containing ".Wmi".
 */
namespace ValteMex.Orion.Core.Discovery.PolledEntities
{
    public class PolledWmiNode : PolledEntityBase
    {
        protected override string PollerTypeIdentifier
        {
            get { return @"^N\..*\.Wmi"; }
        }
    }
}
