/*
 * Claims poller types that start with N, any one character, then Cpu.
 */
namespace ValteMex.Orion.Core.Discovery.PolledEntities
{
    public class PolledCpu : PolledEntityBase
    {
        protected override string PollerTypeIdentifier
        {
            get { return @"^N.Cpu"; }
        }
    }
}
