/*
 * Discovery grid view over volume type groups, keyed by "DiscoveryVolumeGridView"; the static
 * Clear hides the base one and calls the base Clear with that same key.
 */
using System.Collections.Generic;

namespace ValteMex.Orion.Web.Discovery
{
    public class VolumeGridView : DiscoveryGridView<List<Core.Web.Discovery.DiscoveryVolumeTypeGroup>, Core.Web.Discovery.DiscoveryVolumeTypeGroup>
    {
        public VolumeGridView()
            : base("DiscoveryVolumeGridView")
        {
        }

        public new static void Clear()
        {
            DiscoveryGridView<List<Core.Web.Discovery.DiscoveryVolumeTypeGroup>, Core.Web.Discovery.DiscoveryVolumeTypeGroup>.Clear("DiscoveryVolumeGridView");
        }
    }
}
