/*
 * A discovery grid of interface type groups, stored under the key "DiscoveryInterfaceGridView".
 * The static Clear passes that same key to the base, so both strings must stay equal.
 */
using System.Collections.Generic;

namespace ValteMex.Orion.Web.Discovery
{
    public class InterfaceGridView : DiscoveryGridView<List<Core.Web.Discovery.DiscoveryInterfaceTypeGroup>, Core.Web.Discovery.DiscoveryInterfaceTypeGroup>
    {
        public InterfaceGridView()
            : base("DiscoveryInterfaceGridView")
        {
        }

        public new static void Clear()
        {
            DiscoveryGridView<List<Core.Web.Discovery.DiscoveryInterfaceTypeGroup>, Core.Web.Discovery.DiscoveryInterfaceTypeGroup>.Clear("DiscoveryInterfaceGridView");
        }
    }
}
