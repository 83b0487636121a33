/*
 * A discovery grid of device type groups, stored under the key "DiscoveryDeviceGridView". The
 * static Clear passes that same key to the base, so both strings must stay equal.
 */
using System.Collections.Generic;

namespace ValteMex.Orion.Web.Discovery
{
    public class DeviceGridView : DiscoveryGridView<List<Core.Web.Discovery.DiscoveryDeviceTypeGroup>, Core.Web.Discovery.DiscoveryDeviceTypeGroup>
    {
        public DeviceGridView()
            : base("DiscoveryDeviceGridView")
        {
        }

        public new static void Clear()
        {
            DiscoveryGridView<List<Core.Web.Discovery.DiscoveryDeviceTypeGroup>, Core.Web.Discovery.DiscoveryDeviceTypeGroup>.Clear("DiscoveryDeviceGridView");
        }
    }
}
