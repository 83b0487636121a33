using System.Collections.Generic;
using System.Linq;
using ValteMex.Orion.Core.Models.DiscoveredObjects;
using ValteMex.Orion.Core.Models.Discovery;
using ValteMex.Orion.Core.Models.Interfaces;
using Xunit;

namespace ValteMex.Tests.OrionCoreModels
{
    public class DiscoveredObjectTreeTests
    {
        /// <summary>
        /// Node 1 has two volumes. Node 2 has one volume and a CPU poller.
        /// </summary>
        private static CoreDiscoveryPluginResult Result()
        {
            var result = new CoreDiscoveryPluginResult();
            result.DiscoveredNodes.Add(new DiscoveredNode { NodeID = 1 });
            result.DiscoveredNodes.Add(new DiscoveredNode { NodeID = 2 });
            result.DiscoveredVolumes.Add(new DiscoveredVolume { DiscoveredNodeID = 1, VolumeIndex = 1 });
            result.DiscoveredVolumes.Add(new DiscoveredVolume { DiscoveredNodeID = 1, VolumeIndex = 2 });
            result.DiscoveredVolumes.Add(new DiscoveredVolume { DiscoveredNodeID = 2, VolumeIndex = 1 });
            result.DiscoveredPollers.Add(new DiscoveredPoller { NetObjectID = 2, NetObjectType = "N", PollerType = "N.Cpu.SNMP.HrProcessorLoad" });
            return result;
        }

        [Fact]
        public void Tree_HangsObjectsUnderTheirParentsAndGroups()
        {
            var discoveryResult = new DiscoveryResultBase();
            discoveryResult.PluginResults.Add(Result());

            // With a volumes group, node 1's two volumes sit under a single group object rather
            // than directly under the node.
            var tree = new DiscoveredObjectTree(discoveryResult, new IDiscoveredObjectGroup[] { new DiscoveredVolumesGroup("Volumes") }, new ISelectionType[0]);

            Assert.Equal(new[] { 1, 2 }, tree.RootObjects.Cast<DiscoveredNode>().Select(n => n.NodeID));
            var node1 = tree.RootObjects[0];
            var group = Assert.IsType<DiscoveredVolumesGroup>(Assert.Single(node1.Children));
            Assert.Equal(2, group.Children.Count);
            Assert.All(group.Children, v => Assert.Same(group, v.Parent));
            // Node 2's CPU poller shows up as a DiscoveredCpuAndMemory child.
            Assert.Contains(tree.RootObjects[1].Children, c => c is DiscoveredCpuAndMemory);

            // A poller is not listed as a resource, so it is kept apart and still found by type.
            Assert.IsType<DiscoveredPoller>(Assert.Single(tree.UnassignableObjects));
            // The search also looks beneath groups and finds 2 + 1 = 3 volumes.
            Assert.Equal(3, tree.GetAllTreeObjectsOfType<DiscoveredVolume>().Count);
            Assert.Single(tree.GetAllTreeObjectsOfType<DiscoveredPoller>());
        }

        [Fact]
        public void Tree_WithoutGroups_PutsChildrenUnderTheNode_AndOrphansApart()
        {
            // The tree can also be built from a flat object list.
            var objects = Result().GetDiscoveredObjects().ToList();
            var orphan = new DiscoveredVolume { DiscoveredNodeID = 9, VolumeIndex = 1 };
            objects.Add(orphan);
            // With no groups, node 2's two children are its volume and the CPU entry. The orphan's
            // node 9 is not in the list, so it cannot be placed.
            var tree = new DiscoveredObjectTree(objects, new IDiscoveredObjectGroup[0], new ISelectionType[0]);

            Assert.Equal(2, tree.RootObjects[0].Children.OfType<DiscoveredVolume>().Count());
            Assert.Equal(2, tree.RootObjects[1].Children.Count);
            Assert.Contains(orphan, tree.UnassignableObjects);
            // The orphan still counts: 3 placed volumes plus 1 unassignable make 4.
            Assert.Equal(4, tree.GetAllTreeObjectsOfType<DiscoveredVolume>().Count);
        }
    }
}
