/*
 * Hosts an information service and a business layer over net.tcp on free loopback ports, then runs
 * the AddingInterfaces verb in a domain whose configuration points at them. The verb starts
 * discovery on node 7, asks for results until they arrive, and takes interface ids from the stored
 * rows the information service returns. Both hosts record their calls, so the test can check order
 * and arguments.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.ServiceModel;
using System.Xml;
using ValteMex.Data.Providers.NPM.v3.Verbs;
using ValteMex.InformationService.Contract2;
using ValteMex.NPM.Common.Models.Discovery.InterfaceDiscovery;
using ValteMex.Orion.Core.Common;
using Xunit;

namespace ValteMex.Tests.NPMv3Verbs
{
    /// <summary>
    /// Plays the information service and the NPM business layer; the verbs find them through the configuration of
    /// the domain they run in.
    /// </summary>
    public class AddingInterfacesTests
    {
        [Fact]
        public void DiscoverInterfacesOnNode_WaitsForTheResults_AndGivesStoredInterfacesTheirIds()
        {
            var service = new PlayedInformationService();
            var npm = new PlayedNpmBusinessLayer();
            string serviceAddress = "net.tcp://127.0.0.1:" + Played.FreePort() + "/ValteMex/InformationService/v3/Orion";
            // The business layer is configured by its port alone, so its host below uses the
            // loopback address and a fixed path.
            int npmPort = Played.FreePort();
            using (Played.Host(service, typeof(IInformationService), serviceAddress))
            using (Played.Host(npm, typeof(IPlayedNpmBusinessLayer), "net.tcp://127.0.0.1:" + npmPort + "/orion/npm/businesslayer"))
            {
                // The client endpoint names binding and contract but gives no address of its own;
                // the InformationServiceAddress setting carries it.
                var verbs = Played.InDomain<Verbs>(
                    "<client><endpoint name='InformationService' binding='netTcpBinding' bindingConfiguration='securityOff' contract='ValteMex.InformationService.Contract2.IInformationService'/></client>",
                    "<add key='InformationServiceAddress' value='" + serviceAddress + "'/><add key='NPMBusinessLayerPort' value='" + npmPort + "'/>");

                // eth0 has ifIndex 2 and takes the stored id 41 in place of the discovered 5; lo
                // at ifIndex 1 has no stored row and ends with 0.
                Assert.Equal(new[] { "OK", "eth0 41", "lo 0" }, verbs.DiscoverInterfacesOnNode(7));
                // Discovery starts for node 7 without full discovery, and results are asked for
                // twice because the first ask returns null.
                Assert.Equal(new[] { "start 7 False", "results", "results" }, npm.Calls);
                // The node is queried before its interfaces, both with nodeid 7.
                Assert.Equal(new[] { "Orion.Nodes 7", "Orion.NPM.Interfaces 7" }, service.Calls);
            }
        }

        /// <summary>Invokes the verb in the domain that has the configuration, and describes its result.</summary>
        public class Verbs : MarshalByRefObject
        {
            /// <summary>
            /// Returns the result status, then one caption-and-id string per interface, so only
            /// strings cross back from the verb's domain.
            /// </summary>
            public string[] DiscoverInterfacesOnNode(int nodeId)
            {
                LiteDiscoveryResult result = new AddingInterfaces().DiscoverInterfacesOnNode(nodeId);
                return new[] { result.Result.ToString() }.Concat(result.DiscoveredInterfaces.Select(i => i.Caption + " " + i.InterfaceID)).ToArray();
            }
        }

        /// <summary>
        /// Name and namespace must match the contract the verb's client uses, or calls would not
        /// reach these operations; both operations use the NetDataContract formatter.
        /// </summary>
        [ServiceContract(Name = "NPMBusinessLayer", Namespace = "http://schemas.vendor.example/2008/NPM")]
        public interface IPlayedNpmBusinessLayer
        {
            [OperationContract, NetDataContractFormat]
            Guid StartLiteDiscoveryOnNode(int nodeId, bool doFullDiscovery);

            [OperationContract, NetDataContractFormat]
            DiscoveredLiteInterface[] GetLiteDiscoveryResults(Guid guid);
        }

        /// <summary>The business layer's interface discovery: its results are ready at the second ask.</summary>
        [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
        private sealed class PlayedNpmBusinessLayer : IPlayedNpmBusinessLayer
        {
            public readonly List<string> Calls = new List<string>();
            /// <summary>
            /// One discovery id for the instance; with a single service instance, Calls is the same
            /// list the test reads.
            /// </summary>
            private readonly Guid _discovery = Guid.NewGuid();

            public Guid StartLiteDiscoveryOnNode(int nodeId, bool doFullDiscovery)
            {
                Calls.Add("start " + nodeId + " " + doFullDiscovery);
                return _discovery;
            }

            public DiscoveredLiteInterface[] GetLiteDiscoveryResults(Guid guid)
            {
                Calls.Add("results");
                // After the start and the first ask, Calls holds two entries, so the first ask
                // gets null; the second ask brings the count to 3 and gets the list. An unknown id
                // always gets null.
                if (guid != _discovery || Calls.Count < 3)
                    return null;
                // Both interfaces carry id 5, so any other id in the verb's result must come from
                // the stored interface rows.
                return new[]
                {
                    new DiscoveredLiteInterface { ifIndex = 2, Caption = "eth0", InterfaceID = 5 },
                    new DiscoveredLiteInterface { ifIndex = 1, Caption = "lo", InterfaceID = 5 }
                };
            }
        }

        /// <summary>Answers the verbs' two SWQL queries: node 7 is polled by engine 1 and has interface 41 at ifIndex 2.</summary>
        [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
        private sealed class PlayedInformationService : IInformationService
        {
            public readonly List<string> Calls = new List<string>();

            public DataTable QueryWithParameters(string query, PropertyBag parameters)
            {
                // Tells the two queries apart by the entity in the FROM text, and records the
                // nodeid parameter of each.
                bool nodes = query.Contains("FROM Orion.Nodes ");
                Calls.Add((nodes ? "Orion.Nodes " : "Orion.NPM.Interfaces ") + parameters["nodeid"]);
                var table = new DataTable("Result");
                if (nodes)
                {
                    table.Columns.Add("EngineID", typeof(int));
                    table.Rows.Add(1);
                }
                else
                {
                    table.Columns.Add("InterfaceID", typeof(int));
                    table.Columns.Add("InterfaceIndex", typeof(int));
                    // Interface 41 is stored at ifIndex 2, matching eth0 from discovery.
                    table.Rows.Add(41, 2);
                }
                return table;
            }

            /// <summary>
            /// Query and Invoke throw, so any use of them by the verb fails the test.
            /// </summary>
            public DataTable Query(string query)
            {
                throw new NotSupportedException();
            }

            public XmlElement Invoke(string entity, string verb, XmlElement[] parameters)
            {
                throw new NotSupportedException();
            }
        }
    }
}
