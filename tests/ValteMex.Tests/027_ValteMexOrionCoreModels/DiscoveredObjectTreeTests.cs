/*
 * Builds discovered-object trees from a small result of two nodes, three volumes and one poller,
 * and checks where each object hangs with and without grouping, which objects stay unassignable,
 * and that the tree and plug-in items survive XML serialization inside an enclosing document.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ValteMex.Orion.Core.Models.DiscoveredObjects;
using ValteMex.Orion.Core.Models.Discovery;
using ValteMex.Orion.Core.Models.Interfaces;
using System.Xml.Serialization;
using Xunit;

namespace ValteMex.Tests.OrionCoreModels
{
    /// <summary>
    /// Holds the tree and plug-in items as members of a larger serialized type, with NodeID after
    /// them, so reading them back has to stop at their own end tags.
    /// </summary>
    public class TreeHolder
    {
        public DiscoveryPluginItems<DiscoveryPluginConfigurationBase> Items;
        public DiscoveredObjectTree Tree;
        public int NodeID;
    }

    public class DiscoveredObjectTreeTests
    {
        private static CoreDiscoveryPluginResult Result()
        {
            var result = new CoreDiscoveryPluginResult();
            result.DiscoveredNodes.Add(new DiscoveredNode { NodeID = 1 });
            result.DiscoveredNodes.Add(new DiscoveredNode { NodeID = 2 });
            result.DiscoveredVolumes.Add(new DiscoveredVolume { DiscoveredNodeID = 1, VolumeIndex = 1 });
            result.DiscoveredVolumes.Add(new DiscoveredVolume { DiscoveredNodeID = 1, VolumeIndex = 2 });
            result.DiscoveredVolumes.Add(new DiscoveredVolume { DiscoveredNodeID = 2, VolumeIndex = 1 });
            // The poller is on node 2 with net object type N; the first tree test expects node 2
            // to gain a CPU-and-memory child from it.
            result.DiscoveredPollers.Add(new DiscoveredPoller { NetObjectID = 2, NetObjectType = "N", PollerType = "N.Cpu.SNMP.HrProcessorLoad" });
            return result;
        }

        [Fact]
        public void Tree_HangsObjectsUnderTheirParentsAndGroups()
        {
            var discoveryResult = new DiscoveryResultBase();
            discoveryResult.PluginResults.Add(Result());

            var tree = new DiscoveredObjectTree(discoveryResult, new IDiscoveredObjectGroup[] { new DiscoveredVolumesGroup("Volumes") }, new ISelectionType[0]);

            Assert.Equal(new[] { 1, 2 }, tree.RootObjects.Cast<DiscoveredNode>().Select(n => n.NodeID));
            var node1 = tree.RootObjects[0];
            // With a volumes group, node 1's two volumes sit under one group child, and each
            // volume's Parent is that group rather than the node.
            var group = Assert.IsType<DiscoveredVolumesGroup>(Assert.Single(node1.Children));
            Assert.Equal(2, group.Children.Count);
            Assert.All(group.Children, v => Assert.Same(group, v.Parent));
            Assert.Contains(tree.RootObjects[1].Children, c => c is DiscoveredCpuAndMemory);

            // A poller is not listed as a resource, so it is kept apart and still found by type.
            Assert.IsType<DiscoveredPoller>(Assert.Single(tree.UnassignableObjects));
            Assert.Equal(3, tree.GetAllTreeObjectsOfType<DiscoveredVolume>().Count);
            Assert.Single(tree.GetAllTreeObjectsOfType<DiscoveredPoller>());
        }

        [Fact]
        public void Tree_WithoutGroups_PutsChildrenUnderTheNode_AndOrphansApart()
        {
            // GetDiscoveredObjects flattens the plug-in result into one list, and an orphan volume
            // on node 9, which is not in the list, is added to it.
            var objects = Result().GetDiscoveredObjects().ToList();
            var orphan = new DiscoveredVolume { DiscoveredNodeID = 9, VolumeIndex = 1 };
            objects.Add(orphan);
            var tree = new DiscoveredObjectTree(objects, new IDiscoveredObjectGroup[0], new ISelectionType[0]);

            Assert.Equal(2, tree.RootObjects[0].Children.OfType<DiscoveredVolume>().Count());
            // Node 2 holds its one volume and the CPU-and-memory child, two in all.
            Assert.Equal(2, tree.RootObjects[1].Children.Count);
            Assert.Contains(orphan, tree.UnassignableObjects);
            // Four volumes are found by type: three under nodes plus the orphan among the
            // unassignable objects.
            Assert.Equal(4, tree.GetAllTreeObjectsOfType<DiscoveredVolume>().Count);
        }

        [Fact]
        public void TreeAndPluginItems_InsideALargerDocument_LeaveTheMembersAfterThem()
        {
            // XmlSerializer hands ReadXml the whole document's reader, with no guard at the end tag.
            var holder = new TreeHolder
            {
                Items = new DiscoveryPluginItems<DiscoveryPluginConfigurationBase> { new TestPluginConfiguration { Setting = "x" } },
                Tree = new DiscoveredObjectTree(Result().GetDiscoveredObjects(), new IDiscoveredObjectGroup[0], new ISelectionType[0]),
                NodeID = 5
            };
            var serializer = new XmlSerializer(typeof(TreeHolder));
            var text = new StringWriter();
            serializer.Serialize(text, holder);

            // Members are read in order, so NodeID, written after the tree, comes back as 5 only
            // if the tree's reader stops just past its own element.
            var back = (TreeHolder)serializer.Deserialize(new StringReader(text.ToString()));

            Assert.Equal("x", ((TestPluginConfiguration)Assert.Single(back.Items)).Setting);
            Assert.Equal(2, back.Tree.RootObjects.Count);
            Assert.Equal(5, back.NodeID);

            // Copy's DataContractSerializer reads the items through its own guard and still gets
            // ProfileID, written after them.
            var result = new DiscoveryResultBase { ProfileID = 3 };
            result.PluginResults.Add(Result());
            var copy = result.Copy();
            Assert.Equal(3, copy.ProfileID);
            Assert.Equal(2, ((CoreDiscoveryPluginResult)Assert.Single(copy.PluginResults)).DiscoveredNodes.Count);
        }
    }
}
