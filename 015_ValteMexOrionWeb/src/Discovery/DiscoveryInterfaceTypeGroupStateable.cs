/*
 * Declares an interface type group from the discovery models that also carries a
 * DiscoveryInterfaceStatus value.
 */
using ValteMex.Orion.Core.Models.OldDiscoveryModels;
using ValteMex.Orion.Core.Web.Discovery;

namespace ValteMex.Orion.Web.Discovery
{
    public class DiscoveryInterfaceTypeGroupStateable : DiscoveryInterfaceTypeGroup
    {
        public DiscoveryInterfaceStatus Status { get; set; }
    }
}
