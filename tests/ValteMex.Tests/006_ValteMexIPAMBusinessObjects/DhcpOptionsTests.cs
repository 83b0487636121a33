/*
 * Round-trips a DhcpOptions set through its Serialize and Deserialize text form and through Clone,
 * checking which values survive and how unreadable entries are handled.
 */
using System.Linq;
using ValteMex.IPAM.BusinessObjects;
using Xunit;

namespace ValteMex.Tests.IPAM.BusinessObjects
{
    public class DhcpOptionsTests
    {
        [Fact]
        public void SerializeThenDeserialize_KeepsIdTypeAndValues()
        {
            var options = new DhcpOptions { OptionId = 7, OptionType = DhcpOptionsType.Scope };
            options.Updated = new System.DateTime(2020, 5, 1, 10, 30, 0);
            options.Deleted = new System.DateTime(2020, 6, 2, 11, 45, 0);
            options[DhcpOptionLeaseTime.CODE] = new DhcpOptionLeaseTime { LeaseTimeInSeconds = 86400 };
            options[DhcpOptionSubnetMask.CODE] = new DhcpOptionSubnetMask { XmlValue = "255.255.255.0" };

            // Single asserts that the serialized text holds exactly one option set.
            var back = DhcpOptions.Deserialize(options.Serialize()).Single();

            Assert.Equal(options.Created, back.Created);
            Assert.Equal(options.Updated, back.Updated);
            Assert.Equal(options.Deleted, back.Deleted);

            Assert.Equal(7, back.OptionId);
            Assert.Equal(DhcpOptionsType.Scope, back.OptionType);
            Assert.Equal(86400UL, ((DhcpOptionLeaseTime)back[DhcpOptionLeaseTime.CODE]).LeaseTimeInSeconds);
            Assert.True(options[DhcpOptionSubnetMask.CODE].IsIdentical(back[DhcpOptionSubnetMask.CODE]));
            // The subnet mask value was added without an OptionId, yet it reads back with 7, the
            // OptionId of the set that holds it.
            Assert.Equal(7, back[DhcpOptionSubnetMask.CODE].OptionId);
            Assert.Null(back[DhcpOptionDNSSettings.CODE]);
            // A freshly deserialized set is expected to start clean, with no pending changes.
            Assert.False(back.IsDirty);
        }

        [Fact]
        public void Deserialize_SkipsUnknownCodesAndBadTypes()
        {
            // The set's OptionType "x" names no known type, code 200 names no known option, and
            // "-5" cannot be read as an unsigned lease time.
            const string xml = "<DhcpOptions OptionId=\"3\" OptionType=\"x\"><Values>" +
                               "<Value OptionId=\"3\" Code=\"200\">a</Value><Value OptionId=\"3\" Code=\"51\">-5</Value>" +
                               "</Values></DhcpOptions>";
            var back = DhcpOptions.Deserialize(xml).Single();
            Assert.Equal(DhcpOptionsType.Unknown, back.OptionType);
            Assert.Null(back[200]);
            // The unreadable lease time still yields an option, with 0 seconds, while the unknown
            // code leaves no entry at all.
            Assert.Equal(0UL, ((DhcpOptionLeaseTime)back[51]).LeaseTimeInSeconds);
        }

        [Fact]
        public void Clone_KeepsAClearedCode()
        {
            var options = new DhcpOptions { OptionId = 7, OptionType = DhcpOptionsType.Scope };
            options[DhcpOptionLeaseTime.CODE] = new DhcpOptionLeaseTime { LeaseTimeInSeconds = 86400 };
            // Assigning null clears the code, and the clone must show it cleared too rather than
            // bringing back the earlier lease time.
            options[DhcpOptionLeaseTime.CODE] = null;

            var clone = (DhcpOptions)options.Clone();

            Assert.Null(clone[DhcpOptionLeaseTime.CODE]);
        }
    }
}
