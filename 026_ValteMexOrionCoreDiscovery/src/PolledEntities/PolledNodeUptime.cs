/*
 * Polled entity whose poller type identifier is the fixed string "^N.Uptime".
 */
namespace ValteMex.Orion.Core.Discovery.PolledEntities
{
	public class PolledNodeUptime : PolledEntityBase
	{
		protected override string PollerTypeIdentifier => "^N.Uptime";
	}
}
