/*
 * Checks Ber's encoders against fixed bytes and reads each encoding back with Ber.Read, whose
 * returned segment feeds the matching decoder while the position advances; Read must also refuse
 * truncated or mistagged input.
 */
using System;
using System.Linq;
using System.Runtime.Remoting.Metadata.W3cXsd2001;
using ValteMex.Net.SNMP;
using Xunit;

namespace ValteMex.Tests.NetSNMP
{
    public class BerTests
    {
        internal static byte[] Hex(string hex)
        {
            return SoapHexBinary.Parse(hex.Replace(" ", string.Empty)).Value;
        }

        /// <summary>
        /// 128 needs two content bytes, 00 80, because a lone 80 would have its sign bit set; in
        /// the same way -129 needs FF 7F.
        /// </summary>
        [Theory]
        [InlineData(0L, "020100")]
        [InlineData(127L, "02017F")]
        [InlineData(128L, "02020080")]
        [InlineData(256L, "02020100")]
        [InlineData(-1L, "0201FF")]
        [InlineData(-129L, "0202FF7F")]
        [InlineData(int.MaxValue, "02047FFFFFFF")]
        public void Integer_EncodesMinimalTwosComplementAndDecodesBack(long value, string hex)
        {
            var encoded = Ber.EncodeInteger(value);
            Assert.Equal(Hex(hex), encoded);
            var position = 0;
            Assert.Equal(value, Ber.DecodeInteger(Ber.Read(encoded, ref position, Ber.Integer)));
        }

        /// <summary>
        /// The first two arcs share one value, 40 × first + second: for 2.999 that is 1079 = 8 ×
        /// 128 + 55, written 88 37 with the high bit marking that more follows; 4294967295 takes
        /// five 7-bit groups.
        /// </summary>
        [Theory]
        [InlineData("1.3.6.1.2.1.1.1.0", "06082B06010201010100")]
        [InlineData("1.3.6.1.4.1.2021.10", "06082B060104018F650A")]
        [InlineData("2.999.3", "0603883703")]
        [InlineData("1.3.6.1.4.1.4294967295", "060A2B060104018FFFFFFF7F")]
        public void Oid_EncodesBase128ArcsAndDecodesBack(string oid, string hex)
        {
            var encoded = Ber.EncodeOid(oid);
            Assert.Equal(Hex(hex), encoded);
            var position = 0;
            Assert.Equal(oid, Ber.DecodeOid(Ber.Read(encoded, ref position, Ber.ObjectIdentifier)));
        }

        /// <summary>
        /// Lengths up to 127 fit in one byte; 200 becomes 81 C8, with one length byte following,
        /// and 300 becomes 82 01 2C.
        /// </summary>
        [Theory]
        [InlineData(127, "047F")]
        [InlineData(200, "0481C8")]
        [InlineData(300, "0482012C")]
        public void Length_UsesLongFormFrom128(int length, string header)
        {
            var encoded = Ber.Tlv(Ber.OctetString, new byte[length]);
            Assert.Equal(Hex(header), encoded.Take(encoded.Length - length));
            var position = 0;
            Assert.Equal(length, Ber.Read(encoded, ref position, Ber.OctetString).Count);
            // Read leaves the position just past the element's contents.
            Assert.Equal(encoded.Length, position);
        }

        [Fact]
        public void Read_RejectsTruncatedElementAndWrongTag()
        {
            var position = 0;
            // The header claims five content bytes but only three follow.
            Assert.Throws<FormatException>(() => Ber.Read(Hex("0405616263"), ref position, Ber.OctetString));
            position = 0;
            // Tag 02 where an octet string is expected.
            Assert.Throws<FormatException>(() => Ber.Read(Hex("020100"), ref position, Ber.OctetString));
        }
    }
}
