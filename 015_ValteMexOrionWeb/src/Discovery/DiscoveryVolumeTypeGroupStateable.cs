/*
 * Declares a volume type group from the discovery models that also carries a DiscoveryVolumeStatus
 * value.
 */
using ValteMex.Orion.Core.Models.OldDiscoveryModels;
using ValteMex.Orion.Core.Web.Discovery;

namespace ValteMex.Orion.Web.Discovery
{
    public class DiscoveryVolumeTypeGroupStateable : DiscoveryVolumeTypeGroup
    {
        public DiscoveryVolumeStatus Status { get; set; }
    }
}
