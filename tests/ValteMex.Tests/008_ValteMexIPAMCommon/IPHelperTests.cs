/*
 * Checks the IP helper extensions: IPv6 text with the longest zero run compressed, finding a
 * subnet that matches an exact address range, converting IPv4 addresses to numbers and back,
 * stepping to the previous address, and intersecting and testing inclusive address ranges.
 */
using System.Net;
using Valtemex.IPAM.Common.CommonExt;
using ValteMex.Common.Net;
using Xunit;

namespace ValteMex.Tests.IPAM.Common
{
    public class IPHelperTests
    {
        /// <summary>
        /// Scope ids are kept, and IPv4 text is left as it is.
        /// </summary>
        [Theory]
        [InlineData("2001:0db8:0:0:1:0:0:1", "2001:db8::1:0:0:1")]  // first of two equal zero runs
        [InlineData("2001:db8:0:0:0:0:0:1", "2001:db8::1")]
        [InlineData("::", "::")]
        [InlineData("fe80::1%3", "fe80::1%3")]
        [InlineData("192.168.1.10", "192.168.1.10")]
        public void IPtoString_CompressesLongestZeroRun(string address, string expected)
        {
            Assert.Equal(expected, IPAddress.Parse(address).IPtoString());
        }

        [Theory]
        [InlineData("10.0.0.0", "10.0.0.255", true, "10.0.0.0", "255.255.255.0", 24)]
        [InlineData("10.0.0.7", "10.0.0.7", true, "10.0.0.7", "255.255.255.255", 32)]
        [InlineData("10.0.0.0", "10.0.1.0", false, null, "255.255.254.255", 32)]
        public void GetSubnetFromIpRange_FindsContiguousMasks(string from, string to, bool isSubnet, string ip, string mask, int cidr)
        {
            IPAddress subnet, subnetMask;
            int bits;
            Assert.Equal(isSubnet, IPHelperEx.GetSubnetFromIpRange(IPAddress.Parse(from), IPAddress.Parse(to), out subnet, out subnetMask, out bits));
            Assert.Equal(ip, subnet == null ? null : subnet.ToString());
            Assert.Equal(mask, subnetMask.ToString());
            // The prefix length is only checked when a subnet was found.
            if (isSubnet)
                Assert.Equal(cidr, bits);
        }

        [Fact]
        public void IPv4Numbers_RoundTripAndStepBack()
        {
            // 192 * 2^24 + 168 * 2^16 + 1 * 2^8 + 10 = 3232235786.
            Assert.Equal(3232235786L, IPHelperEx.IpToLong("192.168.1.10"));
            Assert.Equal(IPAddress.Parse("192.168.1.10"), IPHelperEx.LongToIp(3232235786L));
            // Stepping back borrows across bytes in IPv4 and across groups in IPv6.
            Assert.Equal(IPAddress.Parse("10.0.0.255"), IPHelperEx.GetPreviousIPAddress(IPAddress.Parse("10.0.1.0")));
            Assert.Equal(IPAddress.Parse("2001:db7:ffff:ffff:ffff:ffff:ffff:ffff"), IPHelperEx.GetPreviousIPAddress(IPAddress.Parse("2001:db8::")));
        }

        /// <summary>
        /// The overlap runs from the later start to the earlier end, ranges that do not meet give
        /// null, and the result prints as from-to.
        /// </summary>
        [Theory]
        [InlineData("10.0.0.1", "10.0.0.10", "10.0.0.5", "10.0.0.20", "10.0.0.5-10.0.0.10")]
        [InlineData("10.0.0.5", "10.0.0.20", "10.0.0.1", "10.0.0.10", "10.0.0.5-10.0.0.10")]
        [InlineData("10.0.0.1", "10.0.0.30", "10.0.0.5", "10.0.0.20", "10.0.0.5-10.0.0.20")]
        [InlineData("10.0.0.1", "10.0.0.4", "10.0.0.5", "10.0.0.20", null)]
        [InlineData("2001:db8::1", "2001:db8::ff", "2001:db8::80", "2001:db8::1:0", "2001:db8::80-2001:db8::ff")]
        public void Intersect_GivesTheOverlap(string from1, string to1, string from2, string to2, string expected)
        {
            var result = IPAddressRangeEx.Intersect(Range(from1, to1), Range(from2, to2));
            Assert.Equal(expected, result == null ? null : result.ToString());
        }

        /// <summary>
        /// Both ends count as inside the range; one address past either end does not.
        /// </summary>
        [Theory]
        [InlineData("10.0.0.1", true)]
        [InlineData("10.0.0.10", true)]
        [InlineData("10.0.0.11", false)]
        [InlineData("10.0.0.0", false)]
        public void IsIpInRange_IncludesBothEnds(string address, bool inRange)
        {
            Assert.Equal(inRange, Range("10.0.0.1", "10.0.0.10").IsIpInRange(IPAddress.Parse(address)));
        }

        private static IPAddressRange Range(string from, string to)
        {
            return new IPAddressRange(IPAddress.Parse(from), IPAddress.Parse(to), true);
        }
    }
}
