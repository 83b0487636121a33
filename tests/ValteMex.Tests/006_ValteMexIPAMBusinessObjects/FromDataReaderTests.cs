/*
 * Loads a PrefixAggregate from a one-row DataTable through FromDataReader and checks the inherited
 * GroupNode columns, its own prefix columns and its clean state. Then checks that
 * SubnetAddress.IsOverlappingWithSubnet finds overlaps between IPv4 and IPv6 subnets whichever
 * subnet asks.
 */
using System;
using System.Data;
using System.Net;
using ValteMex.IPAM.BusinessObjects;
using Xunit;

namespace ValteMex.Tests.IPAM.BusinessObjects
{
    public class FromDataReaderTests
    {
        [Fact]
        public void PrefixAggregate_ReadsGroupAndOwnColumnsAndStartsClean()
        {
            var table = new DataTable();
            // The table gets every GroupNode column and then the PrefixAggregate ones, all typed
            // object, so the row offers both column sets.
            foreach (string column in GroupNode.EIM_ALLPROPERTIES)
                table.Columns.Add(column, typeof(object));
            foreach (string column in new[] { PrefixAggregate.EIM_SIZE, PrefixAggregate.EIM_VALUE, PrefixAggregate.EIM_FULLSIZE,
                                              PrefixAggregate.EIM_FULLPREFIX, PrefixAggregate.EIM_FULLPREFIXN })
                table.Columns.Add(column, typeof(object));

            // Columns not set here stay DBNull, which the test expects to come back as null for
            // DisableAutoScanning and LastDiscovery.
            DataRow row = table.NewRow();
            row[GroupNode.EIM_GROUPID] = 12;
            row[GroupNode.EIM_PARENTID] = 3;
            row[GroupNode.EIM_GROUPTYPE] = (int)GroupNodeType.PrefixAggregate;
            row[GroupNode.EIM_FRIENDLYNAME] = "Site A";
            row[GroupNode.EIM_SCANINTERVAL] = 240;
            row[GroupNode.EIM_PERCENTUSED] = 12.5;
            row[PrefixAggregate.EIM_SIZE] = 16;
            row[PrefixAggregate.EIM_VALUE] = "4567";
            row[PrefixAggregate.EIM_FULLSIZE] = 48;
            row[PrefixAggregate.EIM_FULLPREFIX] = "745a:0:4567::";
            table.Rows.Add(row);

            PrefixAggregate aggregate;
            using (var reader = table.CreateDataReader())
            {
                // An IDataReader has no current row until Read succeeds, so it runs before
                // FromDataReader.
                Assert.True(reader.Read());
                aggregate = PrefixAggregate.FromDataReader(reader);
            }

            Assert.Equal(12, aggregate.GroupId);
            Assert.Equal(3, aggregate.ParentId);
            Assert.Equal(GroupNodeType.PrefixAggregate, aggregate.GroupType);
            Assert.Equal("Site A", aggregate.FriendlyName);
            Assert.Equal(240, aggregate.ScanInterval);
            Assert.Null(aggregate.DisableAutoScanning);
            Assert.Null(aggregate.LastDiscovery);
            Assert.Equal(12.5, aggregate.PercentUsed);
            Assert.Equal(16, aggregate.Size);
            Assert.Equal("4567", aggregate.Value);
            Assert.Equal(48, aggregate.CIDR);
            Assert.Equal("745a:0:4567::", aggregate.Address);
            // The FULLPREFIXN column is left empty, yet FullPrefixN is expected to be set.
            Assert.False(aggregate.FullPrefixN.IsNull);
            // A freshly loaded object is expected to be neither new nor dirty.
            Assert.False(aggregate.IsNew);
            Assert.False(aggregate.IsDirty);
        }

        [Theory]
        [InlineData("10.0.0.0", 24, "10.0.0.128", 25, true)]
        [InlineData("10.0.0.0", 24, "10.0.1.0", 24, false)]
        [InlineData("9.255.255.0", 24, "10.0.0.0", 8, false)]
        [InlineData("2001:db8::", 32, "2001:db8:1::", 48, true)]
        [InlineData("2001:db8::", 32, "2001:db9::", 32, false)]
        public void SubnetAddress_OverlapFollowsAddressOrder(string address, int cidr, string other, int otherCidr, bool overlaps)
        {
            var subnet = new SubnetAddress(IPAddress.Parse(address), cidr);
            var second = new SubnetAddress(IPAddress.Parse(other), otherCidr);
            Assert.Equal(overlaps, subnet.IsOverlappingWithSubnet(second.StartAddress, second.EndAddress));
            // The check runs both ways, so the result must not depend on which subnet asks.
            Assert.Equal(overlaps, second.IsOverlappingWithSubnet(subnet.StartAddress, subnet.EndAddress));
        }
    }
}
