/*
 * Orders discovery plug-ins by the processing order their registrations give, matching each
 * plug-in's runtime full type name against PluginTypeName; GetOrderedPluginList then turns that
 * ordering into a list.
 */
using System.Collections.Generic;
using System.Linq;
using ValteMex.Orion.Core.Models.Discovery;
using ValteMex.Orion.Discovery.Contract.DiscoveryPlugin;

namespace ValteMex.Orion.Discovery.Framework.Pluggability
{
    public static class DiscoveryPluginHelper
    {
        /// <summary>
        /// The plug-ins by the processing order of their registration (matched by type name); a plug-in
        /// without one goes last.
        /// </summary>
        public static IOrderedEnumerable<IDiscoveryPlugin> GetOrderedPlugins(IEnumerable<IDiscoveryPlugin> plugins, IEnumerable<DiscoveryPluginInfo> pluginInfos)
        {
            // When two registrations share a type name, the later one's order wins, because the
            // indexer overwrites.
            Dictionary<string, int> order = new Dictionary<string, int>();
            foreach (DiscoveryPluginInfo info in pluginInfos)
                order[info.PluginTypeName] = info.ProcessingOrder;

            return plugins.OrderBy(plugin =>
            {
                int processingOrder;
                // Unmatched plug-ins get int.MaxValue. OrderBy is stable, so unmatched plug-ins
                // and plug-ins with equal orders keep their input order.
                return order.TryGetValue(plugin.GetType().FullName, out processingOrder) ? processingOrder : int.MaxValue;
            });
        }

        public static IList<IDiscoveryPlugin> GetOrderedPluginList(IEnumerable<IDiscoveryPlugin> orderedPlugins)
        {
            return orderedPlugins.ToList();
        }
    }
}
