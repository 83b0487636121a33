/*
 * Tests an IPv4 subnet value: normalizing dotted strings, masking the address, a 64-bit ID built
 * from the network address and mask, membership checks, and classful class and mask lookup.
 */
using System;
using System.Net;
using ValteMex.Orion.Core.Models.Discovery;
using Xunit;

namespace ValteMex.Tests.OrionCoreModels
{
    public class SubnetTests
    {
        [Fact]
        public void Constructor_NormalizesAndMasksTheAddress()
        {
            var subnet = new Subnet("010.001.002.003", "255.255.255.000");

            Assert.Equal("10.1.2.0", subnet.SubnetIP);
            Assert.Equal("255.255.255.0", subnet.SubnetMask);
            Assert.True(subnet.Selected);
            Assert.Equal(((ulong)0x0A010200 << 32) + 0xFFFFFF00, subnet.SubnetID);
            // Equality compares masked values, so host 77 in the same /24 equals this subnet.
            Assert.Equal(new Subnet("10.1.2.77", "255.255.255.0"), subnet);
        }

        [Theory]
        [InlineData("10.1.2.200", true)]
        [InlineData("10.1.2.0", true)]
        [InlineData("10.1.3.1", false)]
        [InlineData("11.1.2.1", false)]
        public void AdressInSubnet_ComparesTheMaskedAddress(string address, bool expected)
        {
            Assert.Equal(expected, new Subnet("10.1.2.0", "255.255.255.0").AdressInSubnet(IPAddress.Parse(address)));
        }

        [Theory]
        [InlineData("10.20.30.40", "A", 0xFF000000u)]
        [InlineData("172.16.5.1", "B", 0xFFFF0000u)]
        [InlineData("192.168.1.1", "C", 0xFFFFFF00u)]
        [InlineData("224.0.0.1", null, 0u)]
        public void GetSubnetClass_UsesTheLeadingBits(string address, string expectedClass, uint expectedMask)
        {
            uint mask;
            Assert.Equal(expectedClass, Subnet.GetSubnetClass(address, out mask));
            Assert.Equal(expectedMask, mask);
        }

        [Fact]
        public void SubnetClassID_IsTheClassfulNetwork_AndClassDThrows()
        {
            Assert.Equal(0xAC100000u, new Subnet("172.16.5.0", "255.255.255.0").SubnetClassID);
            Assert.Throws<ArgumentOutOfRangeException>(() => new Subnet("224.0.0.0", "255.255.255.0"));
            Assert.Throws<ArgumentException>(() => new Subnet("10.0.0.0", "255.0.0.0").AdressInSubnet(IPAddress.IPv6Loopback));
        }
    }
}
