/*
 * Orders discovery plugin results so each follows its prerequisites, then moves core results to
 * the front. Each result reports its prerequisites against the whole input, and Linearizer sorts
 * by them. The returned list holds the core results first and all others after, each group keeping
 * its sorted order.
 */
using System.Collections.Generic;
using System.Linq;
using ValteMex.Orion.Core.Common;
using ValteMex.Orion.Core.Models.Discovery;


namespace ValteMex.Orion.Web.Discovery
{
    public class PluginResultLinearizationHelper
    {
        public List<DiscoveryPluginResultBase> Linearize(IEnumerable<DiscoveryPluginResultBase> input)
        {
            Linearizer.Input<DiscoveryPluginResultBase>[] inputItems = input.Select(item => Linearizer
                .CreateInputItem(item, item.GetPrerequisites(input))).ToArray();

            // The two flags are passed through to Linearizer unchanged.
            List<DiscoveryPluginResultBase> inOrder = Linearizer.Linearize(inputItems, true, true);

            //move all Core plugin results to the top of the list, while retaining their relative order
            IEnumerable<DiscoveryPluginResultBase> coreItems = inOrder.Where(item => item is CoreDiscoveryPluginResult);

            List<DiscoveryPluginResultBase> result = new List<DiscoveryPluginResultBase>();
            result.AddRange(coreItems);

            // Non-core items are appended after the core ones in the same order as inOrder.
            for (int i = 0; i < inOrder.Count; i++)
            {
                DiscoveryPluginResultBase item = inOrder[i];

                if (!(item is CoreDiscoveryPluginResult))
                    result.Add(item);
            }

            return result;
        }
    }
}
