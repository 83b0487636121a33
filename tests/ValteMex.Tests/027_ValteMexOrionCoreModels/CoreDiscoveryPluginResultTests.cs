/*
 * Tests the licensing check for an import and the filtering of a core discovery result down to its
 * selected nodes. Result builds nodes 1 to n, selecting the first selectedNodes of them, and gives
 * each node one volume plus one node poller and one volume poller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Orion.Core.Models.DiscoveredObjects;
using ValteMex.Orion.Core.Models.Discovery;
using Xunit;

namespace ValteMex.Tests.OrionCoreModels
{
    public class CoreDiscoveryPluginResultTests
    {
        /// <summary>
        /// For example, Result(2, 1) selects nodes 1 and 2, leaves node 3 unselected, and holds
        /// three volumes and six pollers.
        /// </summary>
        private static CoreDiscoveryPluginResult Result(int selectedNodes, int unselectedNodes)
        {
            var result = new CoreDiscoveryPluginResult();
            for (int i = 1; i <= selectedNodes + unselectedNodes; i++)
            {
                result.DiscoveredNodes.Add(new DiscoveredNode { NodeID = i, IsSelected = i <= selectedNodes });
                result.DiscoveredVolumes.Add(new DiscoveredVolume { DiscoveredNodeID = i, VolumeIndex = 1 });
                result.DiscoveredPollers.Add(new DiscoveredPoller { NetObjectID = i, NetObjectType = "N", PollerType = "N.Status" });
                result.DiscoveredPollers.Add(new DiscoveredPoller { NetObjectID = i, NetObjectType = "V", PollerType = "V.Status" });
            }
            return result;
        }

        [Theory]
        [InlineData(5, true)]
        [InlineData(10, false)]
        public void CheckLicensingStatusForImport_AddsSelectedToManaged(int selected, bool allowed)
        {
            List<ElementLicenseInfo> infos;
            var counts = new Dictionary<string, int> { { "Nodes", 95 }, { "Volumes", 0 } };
            var max = new Dictionary<string, int> { { "Nodes", 100 }, { "Volumes", 100 } };

            Assert.Equal(allowed, Result(selected, 3).CheckLicensingStatusForImport(counts, max, out infos));
            Assert.Equal(allowed ? 0 : 1, infos.Count);
        }

        [Fact]
        public void CheckLicensingStatusForImport_WithoutCounts_Throws()
        {
            List<ElementLicenseInfo> infos;
            // When the count and limit dictionaries do not cover each element type, the check
            // throws InvalidOperationException.
            Assert.Throws<InvalidOperationException>(() => Result(1, 0).CheckLicensingStatusForImport(
                new Dictionary<string, int> { { "Nodes", 1 } }, new Dictionary<string, int>(), out infos));
        }

        [Fact]
        public void GetFilteredPluginResult_DropsUnselectedNodesAndTheirItems()
        {
            var source = Result(2, 1);
            // Node 2's volume is deselected while node 2 itself stays selected.
            source.DiscoveredVolumes[1].IsSelected = false;

            var filtered = (CoreDiscoveryPluginResult)source.GetFilteredPluginResult();

            Assert.Equal(new[] { 1, 2 }, filtered.DiscoveredNodes.Select(n => n.NodeID));
            // Only node 1's volume remains: node 2's was deselected and node 3's went with its
            // unselected node.
            Assert.Equal(new[] { 1 }, filtered.DiscoveredVolumes.Select(v => v.DiscoveredNodeID));
            Assert.Equal(2, filtered.DiscoveredPollers.Count(p => p.NetObjectType == "N"));
            // All three "V" pollers survive even though two of the volumes are gone, whereas "N"
            // pollers are cut to the two selected nodes.
            Assert.Equal(3, filtered.DiscoveredPollers.Count(p => p.NetObjectType == "V"));
            // The source still has three nodes, so filtering builds a new result.
            Assert.Equal(3, source.DiscoveredNodes.Count);
        }
    }
}
