/*
 * Exercises the discovery plugin: turning a discovery run into a profile result, checking its
 * arguments, the guard of an inventory step, and the default selection state of a
 * discovered-object tree. Helpers build endpoints with optional node details and an interfaces
 * feature, and a job context that carries the profile id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using ValteMex.NPM.Common.Models.Discovery;
using ValteMex.NPM.DiscoveryPlugin;
using ValteMex.NPM.DiscoveryPlugin.Features;
using ValteMex.Orion.Core.DiscoveryPlugin.Features;
using ValteMex.Orion.Core.Models.DiscoveredObjects;
using ValteMex.Orion.Core.Models.Discovery;
using ValteMex.Orion.Core.Models.Interfaces;
using ValteMex.Orion.Discovery.Contract;
using Xunit;

namespace ValteMex.Tests.NpmDiscoveryPluginPart
{
    public class NPMDiscoveryPluginTests
    {
        /// <summary>
        /// When nodeId is null, no node-details feature is added. The interfaces feature is always
        /// added, even when it is empty.
        /// </summary>
        private static DiscoveredEndpoint Endpoint(string ip, int? nodeId, params DiscoveredInterface[] interfaces)
        {
            var endpoint = new DiscoveredEndpoint(IPAddress.Parse(ip));
            if (nodeId.HasValue)
                endpoint.Features.Add(new DiscoveredSnmpNodeDetails { Node = new DiscoveredNode { NodeID = nodeId.Value } });
            endpoint.Features.Add(new DiscoveredSnmpInterfaces { Interfaces = interfaces.ToList() });
            return endpoint;
        }

        private static DiscoveryJobContext Context(int profileId)
        {
            // Only the second argument varies. The first test checks that it becomes the result's
            // ProfileId.
            return new DiscoveryJobContext(1, profileId, 0, TimeSpan.FromSeconds(1), new DiscoveryCommonSnmpConfiguration(), false, new TechnologyPreferenceHelper(new List<Type>()));
        }

        [Fact]
        public void GetProfileResultFromDiscoveryRun_NumbersInterfacesAndKeepsSupportedPollers()
        {
            var run = new DiscoveryRun();
            // Endpoint one is node 7 with interfaces 1 and 2, endpoint two has no node details,
            // and endpoint three is node 9 with interface 5.
            var first = Endpoint("127.0.0.1", 7, new DiscoveredInterface { InterfaceIndex = 1 }, new DiscoveredInterface { InterfaceIndex = 2 });
            var pollers = new DiscoveredNodePollers();
            // Two poller types are added to node 7, but only the first one is expected to show up
            // as a discovered poller.
            pollers.PollerTypes.AddRange(new[] { "n.wirelesscontroller.SNMP.Airespace", "N.Cpu.SNMP.HrProcessorLoad" });
            first.Features.Add(pollers);
            run.Endpoints.Add(first);
            run.Endpoints.Add(Endpoint("127.0.0.2", null, new DiscoveredInterface { InterfaceIndex = 1 }));
            run.Endpoints.Add(Endpoint("127.0.0.3", 9, new DiscoveredInterface { InterfaceIndex = 5 }));

            var result = (NPMDiscoveryPluginResult)new NPMDiscoveryPlugin().GetProfileResultFromDiscoveryRun(run, Context(3));

            Assert.Equal(3, result.ProfileId);
            // The result has three interfaces, numbered 1, 2, 3 across the whole run, with node
            // IDs 7, 7, 9. The interface of the endpoint without node details is therefore left
            // out.
            Assert.Equal(new[] { 1, 2, 3 }, result.DiscoveredInterfaces.Select(i => i.DiscoveredInterfaceID));
            Assert.Equal(new[] { 7, 7, 9 }, result.DiscoveredInterfaces.Select(i => i.DiscoveredNodeID));
            var poller = Assert.Single(result.DiscoveredPollers);
            Assert.Equal("n.wirelesscontroller.SNMP.Airespace", poller.PollerType);
            // The kept poller belongs to node 7, with object type "N" and the context's profile 3.
            Assert.Equal(7, poller.NetObjectID);
            Assert.Equal("N", poller.NetObjectType);
            Assert.Equal(3, poller.ProfileID);
        }

        [Fact]
        public void GetProfileResultFromDiscoveryRun_RejectsMissingArguments()
        {
            var plugin = new NPMDiscoveryPlugin();
            // Either null argument raises ArgumentNullException.
            Assert.Throws<ArgumentNullException>(() => { plugin.GetProfileResultFromDiscoveryRun(null, Context(1)); });
            Assert.Throws<ArgumentNullException>(() => { plugin.GetProfileResultFromDiscoveryRun(new DiscoveryRun(), null); });
        }

        [Fact]
        public void NetscreenStep_ShouldExecute_IsFalseWithoutSysObjectId()
        {
            // This endpoint carries only node details and an empty interfaces feature, so with no
            // sysObjectId the step reports that it should not run.
            Assert.False(new ValteMex.NPM.DiscoveryPlugin.Activities.NetscreenInterfacesSnmpInventoryStep().ShouldExecute(Endpoint("127.0.0.1", 7)));
        }

        [Theory]
        [InlineData(1, true)]
        [InlineData(5, true)]
        [InlineData(2, false)]
        [InlineData(7, false)]
        public void SetTreeDefaultState_KeepsOnlyUpOrDormantInterfacesSelected(int operStatus, bool selected)
        {
            var result = new NPMDiscoveryPluginResult();
            result.DiscoveredInterfaces.Add(new DiscoveredInterface { DiscoveredNodeID = 1, DiscoveredInterfaceID = 1, OperStatus = operStatus, Pollers = { "I.StatisticsTraffic.SNMP.Universal" } });
            // The tree gets a node whose NodeID matches the interface's DiscoveredNodeID of 1.
            var objects = new List<IDiscoveredObject> { new DiscoveredNode { NodeID = 1 } };
            objects.AddRange(result.GetDiscoveredObjects());
            var tree = new DiscoveredObjectTree(objects, new IDiscoveredObjectGroup[0], new ISelectionType[0]);

            new NPMDiscoveryPlugin().SetTreeDefaultState(tree);

            var discoveredInterface = tree.GetAllTreeObjectsOfType<DiscoveredInterface>().Single();
            Assert.Equal(selected, discoveredInterface.IsSelected);
            // Two children are expected even though only one poller name was set, and each child's
            // selection follows the interface's.
            Assert.Equal(2, discoveredInterface.Children.Count);
            Assert.All(discoveredInterface.Children, c => Assert.Equal(selected, c.IsSelected));
        }
    }
}
