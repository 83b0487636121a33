/*
 * Checks AddressPrefix: parsing and formatting IPv6 prefixes, rejecting malformed ones, adding,
 * removing and extracting aggregation bits, building a prefix from a 64-bit value, and merging an
 * interface ID into the host bits.
 */
using System;
using System.Net;
using ValteMex.IPAM.Common;
using Xunit;

namespace ValteMex.Tests.IPAM.Common
{
    public class AddressPrefixTests
    {
        /// <summary>
        /// Leading zeros are dropped and the longest zero run becomes ::, here the three trailing
        /// groups rather than the two in the middle.
        /// </summary>
        [Theory]
        [InlineData("2001:db8::/32", 32, "2001:db8::/32")]
        [InlineData("2001:0db8:0000:0000:0001::/80", 80, "2001:db8:0:0:1::/80")]
        [InlineData("::/0", 0, "::/0")]
        public void Parse_ReadsAddressAndLength(string text, int length, string formatted)
        {
            var prefix = AddressPrefix.Parse(text);
            Assert.Equal(length, prefix.Length);
            Assert.Equal(formatted, prefix.ToString());
        }

        [Theory]
        [InlineData("2001:db8::")]          // no length
        [InlineData("2001:db8::1/32")]      // bits set after the prefix
        [InlineData("10.0.0.0/8")]          // not IPv6
        [InlineData("2001:db8::/129")]
        [InlineData("2001:db8::/x")]
        public void TryParse_RejectsBadPrefixes(string text)
        {
            AddressPrefix prefix;
            Assert.False(AddressPrefix.TryParse(text, out prefix));
            Assert.Null(prefix);
            Assert.ThrowsAny<Exception>(() => AddressPrefix.Parse(text));
        }

        [Fact]
        public void Aggregation_AddsRemovesAndExtractsBits()
        {
            var site = new AddressPrefix("745a::/16");
            // The 32-bit value 0x4567 fills bits 16 to 47 after the /16 site, giving the groups 0
            // and 4567 and a /48.
            var combined = site.AddAggregation(new AddressPrefix(0x4567UL, 32));
            Assert.Equal("745a:0:4567::/48", combined.ToString());
            Assert.Equal(new AddressPrefix("745a::/16"), combined.RemoveAggregation(32));
            Assert.Equal(new AddressPrefix(0x4567UL, 32), combined.ExtractAggregation(32));
            // Removing 49 bits from a /48 is rejected, and so is adding /29 to /100, which would
            // need 129 bits.
            Assert.Throws<ArgumentException>(() => combined.RemoveAggregation(49));
            Assert.Throws<ArgumentException>(() => new AddressPrefix("::/100").AddAggregation(new AddressPrefix("::/29")));
        }

        [Fact]
        public void ValueConstructor_TakesA64BitValueAtLength64()
        {
            Assert.Equal("2001:db8:0:1::/64", new AddressPrefix(0x20010db800000001UL, 64).ToString());
            // 0x10000 needs 17 bits, one more than the length allows.
            Assert.Throws<ArgumentException>(() => new AddressPrefix(0x10000UL, 16));
        }

        [Fact]
        public void AddInterfaceID_FillsHostBitsAndRejectsOverlap()
        {
            var prefix = AddressPrefix.Parse("2001:db8::/64");
            Assert.Equal(IPAddress.Parse("2001:db8::1:2"), prefix.AddInterfaceID(IPAddress.Parse("::1:2")));
            // 1::1 sets bits inside the /64 prefix, so it is rejected.
            Assert.Throws<ArgumentException>(() => prefix.AddInterfaceID(IPAddress.Parse("1::1")));
        }
    }
}
