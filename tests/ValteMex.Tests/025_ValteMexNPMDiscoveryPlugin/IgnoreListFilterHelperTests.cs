/*
 * Tests a filter that asks a loader for the node and interface ignore info of a result's profile
 * and returns a new result with the ignored interfaces removed. A fake loader replaces the data
 * source and records which profile it was asked for. The tests check which interfaces remain, in
 * what order, and that the input result is left as it was.
 */
using System.Collections.Generic;
using System.Linq;
using ValteMex.NPM.Common.Models.Discovery;
using ValteMex.NPM.DiscoveryPlugin;
using Xunit;

namespace ValteMex.Tests.NpmDiscoveryPluginPart
{
    public class IgnoreListFilterHelperTests
    {
        /// <summary>
        /// Returns whatever lists the test filled in; only the node lookup records the profile id,
        /// so the profile assertion depends on the filter calling that lookup.
        /// </summary>
        private class FakeLoader : IgnoreListFilterHelper.IIgnoreInfoLoader
        {
            public List<IgnoreListFilterHelper.NodeIgnoreInfo> Nodes = new List<IgnoreListFilterHelper.NodeIgnoreInfo>();
            public List<IgnoreListFilterHelper.InterfaceIgnoreInfo> Interfaces = new List<IgnoreListFilterHelper.InterfaceIgnoreInfo>();
            public int ProfileAsked;

            public List<IgnoreListFilterHelper.NodeIgnoreInfo> GetNodeIgnoreInfoForProfile(int profileId)
            {
                ProfileAsked = profileId;
                return Nodes;
            }

            public List<IgnoreListFilterHelper.InterfaceIgnoreInfo> GetInterfaceIgnoreInfoForProfile(int profileId)
            {
                return Interfaces;
            }
        }

        /// <summary>
        /// Interfaces are identified by node, index and subtype; the subtype defaults to zero, so
        /// most entries differ only in node and index.
        /// </summary>
        private static DiscoveredInterface Interface(int node, int index, int subType = 0)
        {
            return new DiscoveredInterface { DiscoveredNodeID = node, InterfaceIndex = index, InterfaceSubType = subType };
        }

        [Fact]
        public void Filter_DropsIgnoredNodesAndIgnoredInterfaces()
        {
            var loader = new FakeLoader();
            // Node 2 is flagged true and its interface 2:1 is dropped, so the flag means ignored;
            // node 1 is flagged false and kept.
            loader.Nodes.Add(new IgnoreListFilterHelper.NodeIgnoreInfo(1, false));
            loader.Nodes.Add(new IgnoreListFilterHelper.NodeIgnoreInfo(2, true));
            // Only node 1, index 10, subtype 0 is ignored, so 1:10:0 is dropped while 1:10:1
            // survives: the match uses all three keys.
            loader.Interfaces.Add(new IgnoreListFilterHelper.InterfaceIgnoreInfo(1, 10, 0, true));
            loader.Interfaces.Add(new IgnoreListFilterHelper.InterfaceIgnoreInfo(1, 11, 0, false));
            var input = new NPMDiscoveryPluginResult { ProfileId = 4 };
            input.DiscoveredInterfaces.AddRange(new[]
            {
                Interface(1, 10), Interface(2, 1), Interface(1, 11), Interface(1, 10, 1), Interface(1, 12), Interface(3, 1)
            });

            var filtered = new IgnoreListFilterHelper(loader).Filter(input);

            Assert.Equal(4, loader.ProfileAsked);
            // Node 3 has no ignore info at all and its interface is kept. The survivors keep their
            // input order.
            Assert.Equal(new[] { "1:11:0", "1:10:1", "1:12:0", "3:1:0" },
                filtered.DiscoveredInterfaces.Select(i => i.DiscoveredNodeID + ":" + i.InterfaceIndex + ":" + i.InterfaceSubType));
            // The input still holds all six interfaces, so Filter builds a new list instead of
            // removing entries from the input's list.
            Assert.Equal(6, input.DiscoveredInterfaces.Count);
        }

        [Fact]
        public void Filter_KeepsEverythingOfAManagedNodeWithoutInterfaceInfo()
        {
            var loader = new FakeLoader();
            loader.Nodes.Add(new IgnoreListFilterHelper.NodeIgnoreInfo(1, false));
            var input = new NPMDiscoveryPluginResult { ProfileId = 1 };
            input.DiscoveredInterfaces.AddRange(new[] { Interface(1, 1), Interface(1, 2) });

            // A node marked as not ignored, with no interface info, keeps both of its interfaces.
            Assert.Equal(2, new IgnoreListFilterHelper(loader).Filter(input).DiscoveredInterfaces.Count);
        }
    }
}
