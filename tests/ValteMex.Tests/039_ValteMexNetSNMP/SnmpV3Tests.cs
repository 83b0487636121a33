/*
 * Checks SNMPv3 user-based security: key localization against fixed digests, message encode and
 * decode for each pairing of authentication and privacy, rejection of a tampered message, and the
 * engine details learned from a discovery report.
 */
using System;
using System.Linq;
using ValteMex.Common.Snmp;
using ValteMex.Net.SNMP;
using Xunit;

namespace ValteMex.Tests.NetSNMP
{
    public class SnmpV3Tests
    {
        [Theory]
        [InlineData(SnmpAuthMethod.MD5, "526F5EED9FCCE26F8964C2930787D82B")]
        [InlineData(SnmpAuthMethod.SHA, "6695FEBC9288E36282235FC7151F128497B38F3F")]
        public void LocalizedKey_MatchesRfc3414Vectors(SnmpAuthMethod method, string expected)
        {
            // The expected keys are fixed vectors for the password maplesyrup localized to this
            // engine ID.
            var engineId = BerTests.Hex("000000000000000000000002");
            Assert.Equal(BerTests.Hex(expected), Usm.LocalizedKey(method, "maplesyrup", null, engineId));
        }

        [Theory]
        [InlineData(SnmpAuthMethod.MD5, SnmpPrivMethod.DES)]
        [InlineData(SnmpAuthMethod.SHA, SnmpPrivMethod.AES)]
        [InlineData(SnmpAuthMethod.MD5, SnmpPrivMethod.None)]
        public void Message_RoundTripsAndRejectsTamperedDigest(SnmpAuthMethod auth, SnmpPrivMethod priv)
        {
            // Engine ID, boots and time are given up front, as a discovery would fill them.
            var handle = new CV3SessionHandle
            {
                Username = "user", AuthType = auth, AuthPassword = "authpass123", PrivacyType = priv, PrivacyPassword = "privpass123",
                EngineId = BerTests.Hex("80001F8880"), EngineBoots = 2, EngineTime = 500, EngineTimeStamp = DateTime.UtcNow
            };
            var pdu = SNMPManager.EncodePdu(new SNMPRequest { OIDs = { "1.3.6.1.2.1.1.5.0" } }, 42);
            // The same ID, 42, goes into both the PDU and the message, and Decode must hand it
            // back as messageId.
            var message = SnmpV3Message.Encode(handle, 42, pdu, false);
            // The PDU travels in clear only without privacy.
            Assert.Equal(priv == SnmpPrivMethod.None, Contains(message, pdu));

            int messageId;
            // Decode gets a new handle built from the original rather than the one used to encode.
            Assert.Equal(pdu, SnmpV3Message.Decode(message, new CV3SessionHandle(handle), out messageId));
            Assert.Equal(42, messageId);

            // Flipping one bit of the last byte must make Decode refuse the message, with or
            // without privacy.
            message[message.Length - 1] ^= 0x01;
            Assert.Throws<FormatException>(() => SnmpV3Message.Decode(message, new CV3SessionHandle(handle), out messageId));
        }

        [Fact]
        public void DiscoveryReport_RecordsEngineAndNamesTheCounter()
        {
            // Starts empty; Decode fills in the engine ID, boots and time from the report.
            var handle = new CV3SessionHandle();
            int messageId;
            var pdu = SnmpV3Message.Decode(BerTests.Hex(
                "3051020103300E020105020300FFE304010002010304143012040480001F880201010201640400040004003026040480001F880400A81C020100020100020100" +
                "3011300F060A2B060106030F01010300410102"), handle, out messageId);
            int requestId;
            // The decoded PDU is a report, and its counter becomes error 16 with the counter's
            // name as the description.
            var response = SNMPManager.DecodePdu(pdu, 0, out requestId);

            Assert.Equal(5, messageId);
            Assert.Equal(BerTests.Hex("80001F88"), handle.EngineId);
            Assert.Equal(1, handle.EngineBoots);
            Assert.Equal(100, handle.EngineTime);
            Assert.Equal(16, response.ErrorNumber);
            Assert.Equal("usmStatsUnknownUserNames", response.ErrorDescription);
        }

        /// <summary>
        /// Slides a window over data and compares each run of part's length; Enumerable.Range
        /// throws if part is longer than data.
        /// </summary>
        private static bool Contains(byte[] data, byte[] part)
        {
            return Enumerable.Range(0, data.Length - part.Length + 1).Any(i => data.Skip(i).Take(part.Length).SequenceEqual(part));
        }
    }
}
