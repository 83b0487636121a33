/*
 * Checks SNMPManager's wire format and its UDP query loop. Requests built by the Request helper
 * are encoded and compared with fixed bytes, and fixed responses are decoded into values and
 * errors. Query is run against a loopback socket that either answers through noise or stays
 * silent.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using ValteMex.Net.SNMP;
using Xunit;

namespace ValteMex.Tests.NetSNMP
{
    public class SNMPManagerTests
    {
        /// <summary>
        /// Loopback target with community public; MaxReps 10 is set on every request, whatever its
        /// query type.
        /// </summary>
        private static SNMPRequest Request(int version, SNMPQueryType type, params string[] oids)
        {
            var request = new SNMPRequest { IPAddress = "127.0.0.1", SNMPVersion = version, Community = "public", QueryType = type, MaxReps = 10 };
            request.OIDs.AddRange(oids);
            return request;
        }

        [Theory]
        [InlineData(1, SNMPQueryType.Get, "302602010004067075626C6963A019020101020100020100300E300C06082B060102010101000500")]
        [InlineData(2, SNMPQueryType.GetNext, "302602010104067075626C6963A119020101020100020100300E300C06082B060102010101000500")]
        [InlineData(2, SNMPQueryType.GetBulk, "302602010104067075626C6963A51902010102010002010A300E300C06082B060102010101000500")]
        public void EncodeRequest_BuildsCommunityMessage(int version, SNMPQueryType type, string hex)
        {
            // Each case passes request ID 1, and the cases differ only by version and query type.
            Assert.Equal(BerTests.Hex(hex), SNMPManager.EncodeRequest(Request(version, type, "1.3.6.1.2.1.1.1.0"), 1));
        }

        [Fact]
        public void DecodeResponse_ReadsEveryValueType()
        {
            int requestId;
            // The expected values run from a negative number and a string through an address and
            // an OID to an empty value.
            var response = SNMPManager.DecodeResponse(BerTests.Hex(
                "3081AB02010104067075626C6963A2819D020107020100020100308191300F060A2B0601020102020101010201FB3012060A2B06010201020201020104046574683030" +
                "13060A2B060102010202010A01410500FFFFFFFF3015060D2B06010201041401017F00000140047F0000013018060B2B060102011F01010106014609008000000000000000" +
                "301606082B06010201010200060A2B06010401BF0803020A300C06082B060102010109008100"), out requestId);

            Assert.Equal(7, requestId);
            Assert.Equal(0, response.ErrorNumber);
            Assert.Equal(new[] { "-5", "eth0", "4294967295", "127.0.0.1", "9223372036854775808", "1.3.6.1.4.1.8072.3.2.10", "" },
                response.OIDs.Select(o => o.Value));
            // The OID keeps its index suffix after the table column.
            Assert.Equal("1.3.6.1.2.1.4.20.1.1.127.0.0.1", response.OIDs[3].OID);
            // HexValue is the raw value bytes as hex digits: eth0 gives 65746830, and an empty
            // value gives an empty string.
            Assert.Equal("65746830", response.OIDs[1].HexValue);
            Assert.Equal("", response.OIDs[6].HexValue);
        }

        [Fact]
        public void DecodeResponse_ReportsErrorStatusByName()
        {
            int requestId;
            // A non-zero error status is kept as ErrorNumber and given a name: 2 gives noSuchName.
            var response = SNMPManager.DecodeResponse(BerTests.Hex("302602010104067075626C6963A219020109020102020101300E300C06082B060102010163000500"), out requestId);
            Assert.Equal(2, response.ErrorNumber);
            Assert.Equal("noSuchName", response.ErrorDescription);
        }

        [Fact]
        public void Query_SkipsStrayDatagramsAndReturnsMatchingResponse()
        {
            // Port 0 lets the system pick a free port, which then becomes the request's target.
            using (var agent = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
            {
                var request = Request(2, SNMPQueryType.Get, "1.3.6.1.2.1.1.5.0");
                request.TargetPort = ((IPEndPoint)agent.Client.LocalEndPoint).Port;
                // A generous bound, so a slow reply thread does not turn into a timeout.
                request.Timeout = TimeSpan.FromSeconds(30);
                var reply = new Thread(() =>
                {
                    var from = new IPEndPoint(IPAddress.Any, 0);
                    var data = agent.Receive(ref from);
                    var position = 0;
                    // Steps into the message sequence: the returned segment's Offset is where its
                    // contents start, so the next reads walk the version, the community and the
                    // PDU header.
                    position = Ber.Read(data, ref position, Ber.Sequence).Offset;
                    Ber.Read(data, ref position, Ber.Integer);
                    Ber.Read(data, ref position, Ber.OctetString);
                    byte tag;
                    // The PDU tag varies with the query type, so it is read with any tag and
                    // stepped into the same way.
                    position = Ber.Read(data, ref position, out tag).Offset;
                    // The request ID that Query chose; the replies are built around it.
                    var id = (int)Ber.DecodeInteger(Ber.Read(data, ref position, Ber.Integer));
                    // Answers first with a wrong ID carrying X and then with the right ID carrying
                    // A, each preceded by three bytes that are no SNMP message; Query must skip
                    // both the noise and the mismatch to return A.
                    foreach (var answerId in new[] { id + 1, id })
                    {
                        var answer = Ber.Tlv(Ber.Sequence, Ber.EncodeInteger(1), Ber.Tlv(Ber.OctetString, new byte[] { 0x70 }),
                            Ber.Tlv(0xA2, Ber.EncodeInteger(answerId), Ber.EncodeInteger(0), Ber.EncodeInteger(0), Ber.Tlv(Ber.Sequence,
                                Ber.Tlv(Ber.Sequence, Ber.EncodeOid("1.3.6.1.2.1.1.5.0"), Ber.Tlv(Ber.OctetString, new[] { (byte)(answerId == id ? 'A' : 'X') })))));
                        agent.Send(new byte[] { 1, 2, 3 }, 3, from);
                        agent.Send(answer, answer.Length, from);
                    }
                }) { IsBackground = true };
                reply.Start();

                // Query runs on the test thread while the agent thread replies.
                var response = new SNMPManager().Query(request, false);
                reply.Join();
                Assert.Equal(0, response.ErrorNumber);
                Assert.Equal("A", response.OIDs.Single().Value);
            }
        }

        [Fact]
        public void Query_ReportsTimeoutOrThrowsWhenAsked()
        {
            // The socket is bound but never read, so the query gets no answer.
            using (var silent = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
            {
                var request = Request(2, SNMPQueryType.Get, "1.3.6.1.2.1.1.5.0");
                request.TargetPort = ((IPEndPoint)silent.Client.LocalEndPoint).Port;
                request.Timeout = TimeSpan.FromMilliseconds(300);
                var response = new SNMPManager().Query(request, false);
                // With throwing off, a timeout comes back as a response carrying
                // SocketError.TimedOut and the text Timeout.
                Assert.Equal((int)SocketError.TimedOut, response.ErrorNumber);
                Assert.Equal("Timeout", response.ErrorDescription);
                // With the flag set, the same timeout throws InvalidOperationException instead.
                Assert.Throws<InvalidOperationException>(() => new SNMPManager().Query(request, true));
            }
        }
    }
}
