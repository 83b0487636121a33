/*
 * Tests the shared NetFlow helpers: IPv4 addresses as strings and unsigned 32-bit longs,
 * membership in address groups, merging of port lists, and the conversions between application-ID
 * suffixes, protocol names and protocol numbers.
 */
using System.Collections.Generic;
using System.Linq;
using ValteMex.Netflow.Web.Utility;
using ValteMex.Orion.NetFlow;
using Xunit;

namespace ValteMex.Tests.NetflowWeb
{
    public class NetFlowCommonTests
    {
        [Theory]
        [InlineData("0.0.0.0", 0L)]
        [InlineData("10.0.0.1", 167772161L)]
        [InlineData("255.255.255.255", 4294967295L)]
        public void NetflowIPAddress_RoundTripsStringAndLong(string text, long value)
        {
            NetflowIPAddress ip = NetflowIPAddress.FromString(text);

            Assert.Equal(value, ip.ToLong());
            Assert.Equal(text, NetflowIPAddress.FromLong(value).ToString());
        }

        [Theory]
        [InlineData("10.0.0.1", true)]
        [InlineData("10.0.0.10", true)]
        [InlineData("10.0.0.11", false)]
        [InlineData("9.255.255.255", false)]
        [InlineData("128.0.0.1", true)]
        [InlineData("150.0.0.1", false)]
        [InlineData("200.0.0.0", true)]
        public void IPAddressGroup_ContainsWithInclusiveUnsignedBounds(string address, bool expected)
        {
            var group = new IPAddressGroup(1);
            group.AddRange(1, NetflowIPAddress.FromString("10.0.0.1"), NetflowIPAddress.FromString("10.0.0.10"));
            group.AddRange(2, NetflowIPAddress.FromString("100.0.0.0"), NetflowIPAddress.FromString("150.0.0.0"));
            group.AddRange(3, NetflowIPAddress.FromString("200.0.0.0"), NetflowIPAddress.FromString("200.0.0.0"));

            Assert.Equal(expected, group.Contains(NetflowIPAddress.FromString(address)));
        }

        [Fact]
        public void VerifyIPGroupRanges_SwapsReversedRanges()
        {
            var group = new IPAddressGroup(1);
            group.AddRange(new Range(NetflowIPAddress.FromString("10.0.0.9"), NetflowIPAddress.FromString("10.0.0.1")));
            // A Range object may be reversed, but AddRange with an ID throws ArgumentException
            // when given a reversed pair.
            Assert.Throws<System.ArgumentException>(() => group.AddRange(2, NetflowIPAddress.FromString("10.0.0.9"), NetflowIPAddress.FromString("10.0.0.1")));

            // Swaps the ends of the reversed range so that it contains the addresses between them.
            NetFlowCommon.VerifyIPGroupRanges(group);

            Assert.Equal("10.0.0.1 - 10.0.0.9", group.Ranges.Single().ToString());
            Assert.True(group.Contains(NetflowIPAddress.FromString("10.0.0.5")));
        }

        /// <summary>
        /// The output is sorted, and runs of consecutive ports collapse: 80, 81, 82 become 80-82. A
        /// repeated port is not merged with its copy. An empty list gives an empty string.
        /// </summary>
        [Theory]
        [InlineData(new[] { 443, 81, 80, 82 }, "80-82, 443")]
        [InlineData(new[] { 80, 80 }, "80, 80")]
        [InlineData(new[] { 53 }, "53")]
        [InlineData(new int[0], "")]
        public void GetPortRangesString_MergesConsecutivePorts(int[] ports, string expected)
        {
            List<ApplicationPort> list = ports.Select(p => new ApplicationPort(p, ConditionDirection.Source)).ToList();

            Assert.Equal(expected, NetFlowCommon.GetPortRangesString(list));
        }

        /// <summary>
        /// ".T" means TCP only and ".u" means UDP only, in either case. No suffix, or null, means
        /// both. "x.T" fails the port parse, leaving port 0, but still gives TCP.
        /// </summary>
        [Theory]
        [InlineData("80.T", true, true, false)]
        [InlineData("80.u", true, false, true)]
        [InlineData("80", true, true, true)]
        [InlineData("x.T", false, true, false)]
        [InlineData(null, false, true, true)]
        public void ApplicationIdSuffix_GivesPortAndProtocols(string appId, bool parsed, bool tcp, bool udp)
        {
            int port;
            bool t, u;

            Assert.Equal(parsed, NetFlowCommon.GetAppIDFromStr(appId, out port));
            NetFlowCommon.GetProtocolsFromSuffix(appId, out t, out u);

            Assert.Equal(parsed ? 80 : 0, port);
            Assert.Equal(new[] { tcp, udp }, new[] { t, u });
        }

        [Theory]
        [InlineData("TCP", 6, true, false)]
        [InlineData("udp", 17, false, true)]
        [InlineData("TCP,UDP", 0, true, true)]
        [InlineData("ICMP", 1, false, false)]
        public void GetProtocols_FromNameAndNumber(string name, int number, bool tcp, bool udp)
        {
            bool t, u;
            NetFlowCommon.GetProtocols(name, out t, out u);
            Assert.Equal(new[] { tcp, udp }, new[] { t, u });

            NetFlowCommon.GetProtocols(number, out t, out u);
            // Names are case-insensitive, and ICMP by name gives neither protocol. By number, any
            // value other than 6 or 17 is expected to give both, including ICMP's 1.
            Assert.Equal(tcp || udp ? new[] { tcp, udp } : new[] { true, true }, new[] { t, u });
        }

        [Theory]
        [InlineData(6, ApplicationProtocol.TCP, ".T")]
        [InlineData(17, ApplicationProtocol.UDP, ".U")]
        [InlineData(0, ApplicationProtocol.Both, "")]
        public void ResolveProtocols_RoundTripsNumber(int number, ApplicationProtocol protocol, string suffix)
        {
            Assert.Equal(protocol, NetFlowCommon.ResolveProtocols(number));
            Assert.Equal(number, NetFlowCommon.GetProtocolNumber(protocol));
            // The number also parses from its decimal string.
            Assert.Equal(number, NetFlowCommon.GetProtocolNumber(number.ToString()));
            Assert.Equal(suffix, NetFlowCommon.GetApplicationSuffix(protocol));
        }
    }
}
