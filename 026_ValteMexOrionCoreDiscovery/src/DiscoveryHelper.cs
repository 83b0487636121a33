/*
 * Loads the registered discovery plugin infos, creates plugins from them and returns the plugins
 * in order, or an empty list when there are no infos.
 */
using System.Collections.Generic;
using ValteMex.Orion.Core.Models.Discovery;
using ValteMex.Orion.Discovery.Contract.DiscoveryPlugin;
using ValteMex.Orion.Discovery.Framework.Pluggability;


namespace ValteMex.Orion.Core.Discovery
{
    public static class DiscoveryHelper
    {
        /// <summary>
        /// Passes the same info list to both the factory and the ordering step, so the order can
        /// draw on the infos; null or empty infos return an empty list before any factory is
        /// created.
        /// </summary>
        public static IList<IDiscoveryPlugin> GetOrderedDiscoveryPlugins()
        {
            List<DiscoveryPluginInfo> discoveryPluginInfos = GetDiscoveryPluginInfos();
            if (discoveryPluginInfos == null || discoveryPluginInfos.Count == 0)
            {
                return new List<IDiscoveryPlugin>();
            }
            var factory = new DiscoveryPluginFactory();
            var plugins = factory.GetPlugins(discoveryPluginInfos);
            var ordered = DiscoveryPluginHelper.GetOrderedPlugins(plugins, discoveryPluginInfos);

            return DiscoveryPluginHelper.GetOrderedPluginList(ordered);
        }

        public static List<DiscoveryPluginInfo> GetDiscoveryPluginInfos()
        {
            return DiscoveryPluginFactory.GetDiscoveryPluginInfos();
        }
    }
}
