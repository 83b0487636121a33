/*
 * Builds an NPMDiscoveryPluginResult from a scheduled discovery result by picking, for each node
 * in it, the stored discovered interfaces whose IDs that node lists. All stored data for the
 * profile is loaded first, including the pollers stored under "I", which are grouped by interface
 * ID. Stored interfaces are grouped by node ID. Each matched interface has its stored poller types
 * merged in before it is added to the result.
 */
using System;
using System.Collections.Generic;
using ValteMex.NPM.Common.Models.Discovery;
using ValteMex.NPM.DiscoveryPlugin.DAL;
using ValteMex.Orion.Core.Discovery.DAL;
using ValteMex.Orion.Core.DiscoveryPlugin.DAL;
using ValteMex.Orion.Core.Models.DiscoveredObjects;
using ValteMex.Orion.Core.Models.OldDiscoveryModels;
using System.Linq;

namespace ValteMex.NPM.DiscoveryPlugin
{
    public class ScheduledDiscoveryResultConverter
    {
        public NPMDiscoveryPluginResult Convert(DiscoveryResult oldResult)
        {
            if (oldResult == null) throw new ArgumentNullException("oldResult");

            var result = new NPMDiscoveryPluginResult();

            var ddals = new DiscoveredNodesDAL();
            var didd = new DiscoveredInterfacesDAL();
            var dpals = new DiscoveredPollersDAL();

            var iifacepollers = dpals.GetDiscoveredPollers(oldResult.ProfileID, "I").GroupBy(item => item.NetObjectID).ToDictionary(item => item.Key);

            var nodes = ddals.GetDiscoveredNodesByProfile(oldResult.ProfileID).ToDictionary(item => item.NodeID);

            // Interfaces loaded here already carry the pollers that
            // GetDiscoveredInterfacesByProfile attached under DiscoveredInterface.netObjectType.
            var alldisctinctifaces = didd.GetDiscoveredInterfacesByProfile(oldResult.ProfileID);

            var alliifaces = alldisctinctifaces.GroupBy(item => item.DiscoveredNodeID).ToDictionary(item => item.Key);
            foreach (var node in oldResult.DiscoveryNodes)
            {
                if (node.Interfaces != null && node.Interfaces.Any())
                {
                    // Skips the node when it lists interfaces but none are stored
                    // for it under this profile.
                    if (!alliifaces.ContainsKey(node.NodeID)) continue;
                    var iifaces = alliifaces[node.NodeID];

                    foreach (var di in node.Interfaces)
                    {
                        var ifaceId = di.InterfaceID;
                        // Interfaces the node lists that have no stored row under this profile are
                        // skipped silently.
                        var iiface = iifaces.FirstOrDefault(item => item.DiscoveredInterfaceID == ifaceId);

                        if (iiface != null)
                        {
                            if (iifacepollers.ContainsKey(iiface.DiscoveredInterfaceID))
                            {
                                var ifaceplrs = iifacepollers[iiface.DiscoveredInterfaceID];
                                var ifaceplrs2 = ifaceplrs.Select(item => item.PollerType);
                                // Except leaves out poller types the interface already has, which
                                // stops types attached at load time from doubling. As a set
                                // operation it also drops repeats in the incoming list.
                                iiface.Pollers.AddRange(ifaceplrs2.Except(iiface.Pollers));
                            }

                            // The same interface object is added once for each time a node lists
                            // its ID.
                            result.DiscoveredInterfaces.Add(iiface);
                        }
                    }
                }
            }

            return result;
        }
    }
}
