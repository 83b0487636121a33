/*
 * Identifies node-status polling to the shared polled-entity base by the poller type string
 * Poller_RT.
 */
namespace ValteMex.Orion.Core.Discovery.PolledEntities
{
    public class PolledNodeStatus : PolledEntityBase
    {
        protected override string PollerTypeIdentifier
        {
            get { return "Poller_RT"; }
        }
    }
}
