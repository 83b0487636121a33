/*
 * Tests the net-object ID parsers. Each NetflowObject type takes an ID string, keeps the ID with
 * its own N-prefixed key as UnfilteredNetObjectID, and builds a FilterID that puts the source
 * first and drops the N. Keys with the wrong prefix or an unparsable value are rejected.
 */
using System;
using ValteMex.Netflow.Web;
using Xunit;

namespace ValteMex.Tests.NetflowWeb
{
    [Collection("GlobalSettings")]
    public class NetObjectTests
    {
        [Theory]
        [InlineData(typeof(NetflowInterface), "NI:7", "NI:7", "I:7")]
        [InlineData(typeof(NetflowNode), "NN:3", "NN:3", "N:3")]
        [InlineData(typeof(NetflowCBQoS), "CCM:5;I:7", "CCM:5;I:7", "I:7;CM:5")]
        [InlineData(typeof(NetflowDomain), "ND:example.org;I:7", "ND:example.org;I:7", "I:7;D:example.org")]
        [InlineData(typeof(NetflowEndpoint), "NE:host1;I:7", "NE:host1;I:7", "I:7;E:host1")]
        [InlineData(typeof(NetflowAS), "NS:100;I:7", "NS:100;I:7", "I:7;S:100")]
        [InlineData(typeof(NetflowASConv), "NSC:100-200;I:7", "NSC:100-200;I:7", "I:7;SC:100-200")]
        [InlineData(typeof(NetflowConversation), "NC:10.0.0.1-10.0.0.2;I:7", "NC:10000000001-10000000002;I:7", "I:7;C:10.0.0.1-10.0.0.2")]
        public void Constructor_ParsesKeyAndSource(Type type, string id, string unfilteredId, string filterId)
        {
            var netObject = (NetflowObject)Activator.CreateInstance(type, id);

            Assert.Equal(unfilteredId, netObject.UnfilteredNetObjectID);
            Assert.Equal(filterId, netObject.FilterID);
        }

        [Theory]
        [InlineData(typeof(NetflowInterface), "NN:7")]
        [InlineData(typeof(NetflowNode), "NN:x")]
        [InlineData(typeof(NetflowCBQoS), "CM:5;I:7")]
        [InlineData(typeof(NetflowApplication), "NP:80;I:7")]
        [InlineData(typeof(NetflowProtocol), "NP:x;I:7")]
        [InlineData(typeof(NetflowTypeOfService), "NTS:x;I:7")]
        [InlineData(typeof(NetflowIPAddressGroup), "NG:x;I:7")]
        [InlineData(typeof(NetflowCountry), "NL1:;I:7")]
        [InlineData(typeof(NetflowDomain), "NE:example.org;I:7")]
        [InlineData(typeof(NetflowEndpoint), "ND:host1;I:7")]
        [InlineData(typeof(NetflowAS), "NS:x;I:7")]
        [InlineData(typeof(NetflowASConv), "NSC:100;I:7")]
        [InlineData(typeof(NetflowConversation), "NC:10.0.0.1;I:7")]
        [InlineData(typeof(NetflowSummaryFilters), "NSF:I:7;T:Today")]
        public void Constructor_RejectsKey(Type type, string id)
        {
            // Activator wraps the constructor's exception, so the ArgumentException is checked as
            // the inner exception.
            var ex = Assert.ThrowsAny<Exception>(() => Activator.CreateInstance(type, id));
            Assert.IsAssignableFrom<ArgumentException>(ex.InnerException);
        }

        /// <summary>
        /// "FD:Egress" in the key means Tx only. With no FD element, the seeded
        /// DefaultSummaryFlowDirection of "Ingress" means Rx only.
        /// </summary>
        [Theory]
        [InlineData("NSF:T:Today;FD:Egress", null, true, false)]
        [InlineData("NSF:T:Today", "Ingress", false, true)]
        public void SummaryFilters_TakeFlowDirectionFromKeyElseSetting(string id, string setting, bool tx, bool rx)
        {
            Settings.Seed("DefaultSummaryFlowDirection", setting);

            var summary = new NetflowSummaryFilters(id);

            Assert.Equal(tx, summary.Tx);
            Assert.Equal(rx, summary.Rx);
        }
    }
}
