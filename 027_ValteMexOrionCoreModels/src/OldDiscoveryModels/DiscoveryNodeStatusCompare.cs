/*
 * Adds a flag test: status contains condition when every bit set in condition is also set in
 * status, so a zero condition is always contained.
 */
namespace ValteMex.Orion.Core.Models.OldDiscoveryModels
{
    public static class DiscoveryNodeStatusCompare
    {
        public static bool Contains(this DiscoveryNodeStatus status, DiscoveryNodeStatus condition)
        {
            return ((status & condition) == condition);
        }
    }
}
