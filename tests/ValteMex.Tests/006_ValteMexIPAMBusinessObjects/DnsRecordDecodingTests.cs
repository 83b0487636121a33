/*
 * Builds DNS resource records byte by byte and checks that AnswerResourceRecord and ResourceRecord
 * decode the owner name, type, class, TTL and each type's data through RecordReader, leaving the
 * reader just past the record. Further cases cover a type without its own decoder, the position of
 * the SOA serial, and names the reader rejects.
 */
using System;
using System.Linq;
using System.Runtime.Remoting.Metadata.W3cXsd2001;
using ValteMex.IPAM.BusinessObjects.DNS;
using ValteMex.IPAM.BusinessObjects.DNS.Records;
using Xunit;
using DnsType = ValteMex.IPAM.BusinessObjects.DNS.Type;

namespace ValteMex.Tests.IPAM.BusinessObjects
{
    public class DnsRecordDecodingTests
    {
        // "example.com." in wire format, placed at offset 0 as the owner name of every record below.
        private const string Owner = "076578616d706c6503636f6d00";

        /// <summary>
        /// Spaces are stripped first so the data rows can group their fields; SoapHexBinary then
        /// turns each pair of hex digits into a byte.
        /// </summary>
        private static byte[] Hex(string hex)
        {
            return SoapHexBinary.Parse(hex.Replace(" ", string.Empty)).Value;
        }

        /// <summary>
        /// Owner name, type, class IN, TTL 3600, RDLENGTH and the data.
        /// </summary>
        private static byte[] Record(DnsType type, string rdataHex)
        {
            byte[] rdata = Hex(rdataHex);
            // Type and RDLENGTH are two bytes each, high byte first; the type fills only the low
            // byte, so this holds for type values under 256, and a four-byte address gives an
            // RDLENGTH of 0, 4. The TTL bytes 0, 0, 0x0e, 0x10 make 3600.
            return Hex(Owner).Concat(new byte[] { 0, (byte)type, 0, 1, 0, 0, 0x0e, 0x10, (byte)(rdata.Length >> 8), (byte)rdata.Length })
                .Concat(rdata).ToArray();
        }

        [Theory]
        [InlineData(DnsType.A, "0a000001", typeof(RecordA), "10.0.0.1")]
        [InlineData(DnsType.AAAA, "20010db8000000000000000000000001", typeof(RecordAAAA), "2001:db8::1")]
        [InlineData(DnsType.CNAME, "03777777c000", typeof(RecordCNAME), "www.example.com.")]
        [InlineData(DnsType.MX, "000a046d61696cc000", typeof(RecordMX), "10 mail.example.com.")]
        [InlineData(DnsType.NS, "036e7331c000", typeof(RecordNS), "ns1.example.com.")]
        [InlineData(DnsType.PTR, "04686f7374c000", typeof(RecordPTR), "host.example.com.")]
        [InlineData(DnsType.SOA, "036e7331c000 0561646d696ec000 78aec8b5 00001c20 00000e10 00127500 0000012c",
            typeof(RecordSOA), "ns1.example.com. admin.example.com. 2024720565 7200 3600 1209600 300")]
        [InlineData(DnsType.SRV, "000a 0005 13c4 03736970c000", typeof(RecordSRV), "10 5 5060 sip.example.com.")]
        [InlineData(DnsType.TXT, "0b68656c6c6f20776f726c64", typeof(RecordTXT), "\"hello world\"")]
        [InlineData(DnsType.HINFO, "0358383603554e58", typeof(RecordUnknown), "(unknown data)")]
        public void ResourceRecord_DecodesEachType(DnsType type, string rdataHex, System.Type recordType, string text)
        {
            // An A record follows the one under test, so a reader that stopped short of the data
            // or overran it would misread the second record.
            byte[] message = Record(type, rdataHex).Concat(Record(DnsType.A, "7f000001")).ToArray();
            var reader = new RecordReader(message);

            var rr = new AnswerResourceRecord(reader);
            Assert.Equal("example.com.", rr.Name);
            Assert.Equal(type, rr.Type);
            Assert.Equal(Class.IN, rr.Class);
            Assert.Equal(3600u, rr.TTL);
            Assert.IsType(recordType, rr.Record);
            Assert.Equal(text, rr.Record.ToString());
            // RecordPosition marks where the data starts, so reading from there gives the data
            // bytes back unchanged.
            Assert.Equal(Hex(rdataHex), reader.ReadBytesFromPosition(rr.RecordPosition));

            // The reader stands after the data whatever the record read, so the next record follows.
            Assert.Equal("127.0.0.1", new ResourceRecord(reader).Record.ToString());
            Assert.Equal(message.Length, reader.Position);
        }

        [Fact]
        public void SpecialCases_UnknownDataSoaSerialAndBrokenNames()
        {
            // HINFO has no decoder of its own here, so it comes back as RecordUnknown holding the
            // raw data.
            var unknown = (RecordUnknown)new ResourceRecord(new RecordReader(Record(DnsType.HINFO, "0358383603554e58"))).Record;
            Assert.Equal(Hex("0358383603554e58"), unknown.RData);

            byte[] soaMessage = Record(DnsType.SOA, "036e7331c000 0561646d696ec000 00000001 00000002 00000003 00000004 00000005");
            var soa = (RecordSOA)new ResourceRecord(new RecordReader(soaMessage)).Record;
            Assert.Equal(1u, soa.Serial);
            Assert.Equal(5u, soa.Minimum);
            // SerialNoRecordPosition is the offset of the serial within the message, so a reader
            // started there reads 1 again.
            Assert.Equal(1u, new RecordReader(soaMessage, soa.SerialNoRecordPosition).ReadUInt32());

            Assert.Equal(".", new RecordReader(new byte[] { 0 }).ReadDomainName());
            // This name is a compression pointer to offset 0, that is to itself, and is expected
            // to fail with FormatException; the next name gives a label length of 5 with only one
            // byte after it, which runs off the array.
            Assert.Throws<FormatException>(() => new RecordReader(Hex("c000")).ReadDomainName());
            Assert.Throws<IndexOutOfRangeException>(() => new RecordReader(Hex("0561")).ReadDomainName());
        }
    }
}
