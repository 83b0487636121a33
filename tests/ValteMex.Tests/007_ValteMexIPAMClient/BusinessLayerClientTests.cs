/*
 * Runs a WCF service at a local net.tcp address that implements the settings operations and
 * GetRanges, then calls it through IpamBusinessLayerProxyClient. The test checks that arguments,
 * return values and a typed fault all cross the wire.
 */
using System;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Channels;
using ValteMex.IPAM.BusinessObjects;
using ValteMex.IPAM.Client.BusinessLayerProxy;
using ValteMex.IPAM.Contract;
using ValteMex.IPAM.Contract.Service;
using ValteMex.Orion.IpSla.Contracts;
using Xunit;

namespace ValteMex.Tests.IPAM.Client
{
    /// <summary>
    /// Plays the IPAM business layer's settings operations and GetRanges on 127.0.0.1 at a free port, security off. The client
    /// gets a custom binding, as a NetTcpBinding is switched to TransportWithMessageCredential, which Mono lacks.
    /// </summary>
    public class BusinessLayerClientTests
    {
        [Fact]
        public void Client_CallsTheBusinessLayer_AndReceivesItsAnswersAndFault()
        {
            string address = "net.tcp://127.0.0.1:" + Played.FreePort() + "/orion/ipam/businesslayer";
            var played = new PlayedBusinessLayer();
            // The usings nest, so the client is disposed before the host it talks to.
            using (Played.Host(played, typeof(IPlayedBusinessLayer), address))
            using (var client = new IpamBusinessLayerProxyClient(new CustomBinding(new NetTcpBinding(SecurityMode.None)), new EndpointAddress(address), "admin", ""))
            {
                IIpamSettingProxy proxy = client;
                Assert.True(proxy.Update(new Setting(SettingCategory.Global, DayOfWeek.Monday, "on")));
                // Updated shows that the setting arrived with its name and value.
                Assert.Equal("DayOfWeek.Monday=on", played.Updated);

                // UpdateMany on the service side always throws, so the client sees
                // FaultException<IpamFaultContract> carrying the fault type and message.
                var fault = Assert.Throws<FaultException<IpamFaultContract>>(() => proxy.UpdateMany(new Setting[0]));
                Assert.Equal(IpamFaultType.DatabaseFailedConnect, fault.Detail.FaultType);
                Assert.Equal("no database", fault.Detail.Message);

                IIpamGroupNodeProxy groupNodes = client;
                // The ranges are expected in the order the service returned them, each with its
                // address and size intact.
                Assert.Equal(new[] { "10.20.0.1+16", "10.20.0.64+12" }, groupNodes.GetRanges(5, true).Select(r => r.IPAddress + "+" + r.Size));
            }
        }

        /// <summary>The settings contract, and GetRanges under the group-node contract's name: one endpoint answers both.</summary>
        [ServiceContract(Name = "IIpamGroupNodeProxy", Namespace = "http://ipam-contracts.example/2009/08/IPAM")]
        public interface IPlayedBusinessLayer : IIpamSettingProxy
        {
            /// <summary>
            /// Together with the contract name and namespace above, this operation name gives the
            /// action the client's group-node proxy sends, so one endpoint serves it beside the
            /// inherited settings operations.
            /// </summary>
            [OperationContract(Name = "GroupNodeGetRanges")]
            IPNodeRange[] GetRanges(int GroupId, bool AvailIsUnalloc);
        }

        /// <summary>
        /// Single instance mode lets the host run every call on the object the test passes in,
        /// which is how the test reads Updated afterwards.
        /// </summary>
        [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
        private sealed class PlayedBusinessLayer : IPlayedBusinessLayer
        {
            public string Updated;

            public bool Update(Setting setting)
            {
                Updated = setting.Name + "=" + setting.Value;
                return true;
            }

            public void UpdateMany(Setting[] settings)
            {
                throw MessageHelper.NewFaultException<IpamFaultContract>(new IpamFaultException(IpamFaultType.DatabaseFailedConnect, "no database"));
            }

            public IPNodeRange[] GetRanges(int GroupId, bool AvailIsUnalloc)
            {
                return new[] { new IPNodeRange("10.20.0.1", 16), new IPNodeRange("10.20.0.64", 12) };
            }
        }
    }
}
