using System;
using System.Net;
using System.Net.Sockets;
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
    /// Plays the IPAM business layer's settings operations on 127.0.0.1 at a free port, security off. The client
    /// gets a custom binding, as a NetTcpBinding is switched to TransportWithMessageCredential, which Mono lacks.
    /// </summary>
    public class BusinessLayerClientTests
    {
        [Fact]
        public void Client_CallsTheBusinessLayer_AndReceivesItsFault()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            string address = "net.tcp://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/orion/ipam/businesslayer";
            listener.Stop();
            var settings = new PlayedSettings();
            using (Played.Host(settings, typeof(IIpamSettingProxy), address))
            using (var client = new IpamBusinessLayerProxyClient(new CustomBinding(new NetTcpBinding(SecurityMode.None)), new EndpointAddress(address), "admin", ""))
            {
                IIpamSettingProxy proxy = client;
                Assert.True(proxy.Update(new Setting(SettingCategory.Global, DayOfWeek.Monday, "on")));
                Assert.Equal("DayOfWeek.Monday=on", settings.Updated);

                var fault = Assert.Throws<FaultException<IpamFaultContract>>(() => proxy.UpdateMany(new Setting[0]));
                Assert.Equal(IpamFaultType.DatabaseFailedConnect, fault.Detail.FaultType);
                Assert.Equal("no database", fault.Detail.Message);
            }
        }

        [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
        private sealed class PlayedSettings : IIpamSettingProxy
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
        }
    }
}
