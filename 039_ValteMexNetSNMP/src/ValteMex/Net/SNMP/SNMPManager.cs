/*
 * Runs one SNMP read against an agent and turns the answer into an SNMPResponse. Query copies the
 * request's session handle, takes the community path for v1 and v2c or the v3 path, and maps
 * socket failures to error fields. Both paths build the PDU with EncodePdu and the Ber helpers.
 * They hand the message to Exchange with a decoder that returns null for answers to other ids, so
 * Exchange keeps listening until an answer matches or the deadline passes. DecodePdu serves both
 * paths and turns v3 Report PDUs into an authorizationError.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace ValteMex.Net.SNMP
{
    /// <summary>
    /// Sends SNMP requests over UDP and waits for the matching response (RFC 1157 for v1, RFC 3416 for
    /// v2c, RFC 3412/3414 for v3). One instance may serve several threads: each query uses its own socket.
    /// </summary>
    public class SNMPManager
    {
        private const byte GetRequestPdu = 0xA0;
        private const byte GetNextRequestPdu = 0xA1;
        private const byte ResponsePdu = 0xA2;
        private const byte GetBulkRequestPdu = 0xA5;
        private const byte ReportPdu = 0xA8;
        private const int AuthorizationError = 16;
        /// <summary>
        /// Prefix of the usmStats counters; the arc after it, 1 to 6, indexes _usmStatsNames
        /// counting from one.
        /// </summary>
        private const string UsmStatsPrefix = "1.3.6.1.6.3.15.1.1.";

        private static readonly string[] _usmStatsNames =
        {
            "usmStatsUnsupportedSecLevels", "usmStatsNotInTimeWindows", "usmStatsUnknownUserNames",
            "usmStatsUnknownEngineIDs", "usmStatsWrongDigests", "usmStatsDecryptionErrors"
        };

        /// <summary>
        /// Indexed by the PDU error-status, so index 16 is the authorizationError that Reports are
        /// given.
        /// </summary>
        private static readonly string[] _errorNames =
        {
            "noError", "tooBig", "noSuchName", "badValue", "readOnly", "genErr", "noAccess", "wrongType",
            "wrongLength", "wrongEncoding", "wrongValue", "noCreation", "inconsistentValue", "resourceUnavailable",
            "commitFailed", "undoFailed", "authorizationError", "notWritable", "inconsistentName"
        };

        /// <summary>
        /// One counter shared by every instance and thread, starting at a random value below half
        /// of int.MaxValue; Interlocked.Increment takes the next id for each request and each v3
        /// message.
        /// </summary>
        private static int _requestId = new Random().Next(1, int.MaxValue / 2);

        /// <summary>
        /// Sends the request and waits up to its Timeout. Refusals and transport failures come back in
        /// ErrorNumber and ErrorDescription, or are thrown when <paramref name="throwOnError"/> is set.
        /// </summary>
        public SNMPResponse Query(SNMPRequest request, bool throwOnError)
        {
            if (request == null)
            {
                throw new ArgumentNullException("request");
            }

            if (request.SNMPVersion < 1 || request.SNMPVersion > 3)
            {
                throw new NotSupportedException(string.Format("SNMP version {0} is not supported.", request.SNMPVersion));
            }

            SNMPResponse response;
            // The exchange works on a copy, so the caller's request keeps its handle as it was;
            // the copy goes back in the response, where the caller can reuse the engine values it
            // holds.
            var handle = new CV3SessionHandle(request.SessionHandle);
            try
            {
                // Only socket errors become a response; a bad address or a bad OID surfaces as an
                // exception whatever throwOnError says.
                response = request.SNMPVersion == 3 ? QueryV3(request, handle) : QueryCommunity(request);
            }
            catch (SocketException ex)
            {
                // Mono reports a receive timeout as WouldBlock.
                var timedOut = ex.SocketErrorCode == SocketError.TimedOut || ex.SocketErrorCode == SocketError.WouldBlock;
                response = new SNMPResponse
                {
                    ErrorNumber = timedOut ? (int)SocketError.TimedOut : (int)ex.SocketErrorCode,
                    ErrorDescription = timedOut ? "Timeout" : ex.Message
                };
            }

            response.SessionHandle = handle;
            if (throwOnError && response.ErrorNumber != 0)
            {
                throw new InvalidOperationException(string.Format("SNMP query to {0} failed. {1}: {2}", request.IPAddress, response.ErrorNumber, response.ErrorDescription));
            }

            return response;
        }

        private static SNMPResponse QueryCommunity(SNMPRequest request)
        {
            // An answer is accepted only when its request-id echoes this one; a late reply to an
            // earlier query gives null and is skipped.
            var requestId = Interlocked.Increment(ref _requestId);
            return Exchange(request, EncodeRequest(request, requestId), data =>
            {
                int responseId;
                var response = DecodeResponse(data, out responseId);
                return responseId == requestId ? response : null;
            });
        }

        /// <summary>
        /// Discovers the agent's engine first when the handle does not know it, and retries once when the
        /// agent reports the engine time out of its window.
        /// </summary>
        private static SNMPResponse QueryV3(SNMPRequest request, CV3SessionHandle handle)
        {
            if (handle.EngineId == null || handle.EngineId.Length == 0)
            {
                // Discovery is a Get with no variable bindings on the same handle. Its response is
                // discarded, and only what that exchange leaves in the handle carries over to the
                // real request.
                var discovery = new SNMPRequest(request) { QueryType = SNMPQueryType.Get };
                discovery.OIDs.Clear();
                ExchangeV3(discovery, handle, true);
            }

            var response = ExchangeV3(request, handle, false);
            // A usmStatsNotInTimeWindows Report, named by DecodePdu, leads to exactly one more
            // attempt on the same handle, and that result is returned as it is.
            if (response.ErrorDescription == "usmStatsNotInTimeWindows")
            {
                response = ExchangeV3(request, handle, false);
            }

            return response;
        }

        private static SNMPResponse ExchangeV3(SNMPRequest request, CV3SessionHandle handle, bool discovery)
        {
            // One id serves as msgID in the v3 header and as request-id in the PDU. The answer is
            // matched by the msgID that Decode reports, and DecodePdu then reads the PDU from
            // offset 0 of the bytes Decode returns.
            var messageId = Interlocked.Increment(ref _requestId);
            var message = SnmpV3Message.Encode(handle, messageId, EncodePdu(request, messageId), discovery);
            return Exchange(request, message, data =>
            {
                int responseId;
                var pdu = SnmpV3Message.Decode(data, handle, out responseId);
                return responseId == messageId ? DecodePdu(pdu, 0, out responseId) : null;
            });
        }

        /// <summary>
        /// Sends <paramref name="message"/> and returns the first datagram that <paramref name="decode"/>
        /// accepts; others are skipped until the request's Timeout.
        /// </summary>
        private static SNMPResponse Exchange(SNMPRequest request, byte[] message, Func<byte[], SNMPResponse> decode)
        {
            var address = IPAddress.Parse(request.IPAddress);
            // The deadline covers the whole exchange, skipped datagrams included: each Receive
            // gets only the milliseconds left, and once none remain the TimedOut SocketException
            // reaches Query.
            var deadline = DateTime.UtcNow + request.Timeout;
            var buffer = new byte[65535];
            using (var socket = new Socket(address.AddressFamily, SocketType.Dgram, ProtocolType.Udp))
            {
                // Connecting the UDP socket makes Receive accept only datagrams from the agent's
                // address and port.
                socket.Connect(new IPEndPoint(address, request.TargetPort));
                socket.Send(message);
                while (true)
                {
                    var remaining = (int)(deadline - DateTime.UtcNow).TotalMilliseconds;
                    if (remaining <= 0)
                    {
                        throw new SocketException((int)SocketError.TimedOut);
                    }

                    socket.ReceiveTimeout = remaining;
                    var length = socket.Receive(buffer);
                    try
                    {
                        // Only the received octets are decoded; a null from the decoder means the
                        // datagram answered another id.
                        var response = decode(buffer.Take(length).ToArray());
                        if (response != null)
                        {
                            return response;
                        }
                    }
                    catch (Exception ex) when (ex is FormatException || ex is IndexOutOfRangeException)
                    {
                        // Not a well-formed or authentic answer: keep waiting for ours.
                    }
                }
            }
        }

        /// <summary>
        /// The v1/v2c message: version, community and the PDU.
        /// </summary>
        internal static byte[] EncodeRequest(SNMPRequest request, int requestId)
        {
            // The version field carries SNMPVersion minus one, so 1 sends 0 for v1 and 2 sends 1
            // for v2c; a null Community is sent as an empty string.
            return Ber.Tlv(Ber.Sequence, Ber.EncodeInteger(request.SNMPVersion - 1),
                Ber.Tlv(Ber.OctetString, Encoding.UTF8.GetBytes(request.Community ?? string.Empty)), EncodePdu(request, requestId));
        }

        /// <summary>
        /// A Get, GetNext or GetBulk PDU binding each OID to NULL.
        /// </summary>
        internal static byte[] EncodePdu(SNMPRequest request, int requestId)
        {
            byte pduType;
            long maxRepetitions = 0;
            switch (request.QueryType)
            {
                case SNMPQueryType.Get:
                    pduType = GetRequestPdu;
                    break;
                case SNMPQueryType.GetNext:
                    pduType = GetNextRequestPdu;
                    break;
                default:
                    // non-repeaters 0 and max-repetitions in place of error-status and error-index.
                    pduType = GetBulkRequestPdu;
                    maxRepetitions = request.MaxReps;
                    break;
            }

            var varBinds = request.OIDs.Select(oid => Ber.Tlv(Ber.Sequence, Ber.EncodeOid(oid), Ber.Tlv(Ber.Null))).ToArray();
            // The two integers after the request-id are error-status and error-index, both 0 for
            // Get and GetNext; for GetBulk they are non-repeaters 0 and max-repetitions from
            // MaxReps. Ber.Tlv(Ber.Null) with no children encodes as 05 00.
            return Ber.Tlv(pduType, Ber.EncodeInteger(requestId), Ber.EncodeInteger(0), Ber.EncodeInteger(maxRepetitions), Ber.Tlv(Ber.Sequence, varBinds));
        }

        internal static SNMPResponse DecodeResponse(byte[] data, out int requestId)
        {
            var position = 0;
            // The outer SEQUENCE is read to check its tag and bounds, then position goes back to
            // its content start, so the version and community elements are read in turn and their
            // values ignored.
            var message = Ber.Read(data, ref position, Ber.Sequence);
            position = message.Offset;
            Ber.Read(data, ref position, Ber.Integer);
            Ber.Read(data, ref position, Ber.OctetString);
            return DecodePdu(data, position, out requestId);
        }

        /// <summary>
        /// A Response PDU, or a v3 Report PDU, which becomes an authorizationError named after the
        /// reported counter (e.g. usmStatsUnknownUserNames).
        /// </summary>
        internal static SNMPResponse DecodePdu(byte[] data, int position, out int requestId)
        {
            byte tag;
            var pdu = Ber.Read(data, ref position, out tag);
            if (tag != ResponsePdu && tag != ReportPdu)
            {
                throw new FormatException("Not a Response PDU.");
            }

            position = pdu.Offset;
            // The fields follow in fixed order: request-id, error-status, error-index (read and
            // ignored), then the variable-binding list.
            requestId = (int)Ber.DecodeInteger(Ber.Read(data, ref position, Ber.Integer));
            var errorStatus = (int)Ber.DecodeInteger(Ber.Read(data, ref position, Ber.Integer));
            Ber.Read(data, ref position, Ber.Integer);
            var varBinds = Ber.Read(data, ref position, Ber.Sequence);

            var response = new SNMPResponse
            {
                ErrorNumber = errorStatus,
                ErrorDescription = errorStatus == 0 ? string.Empty
                    : errorStatus < _errorNames.Length ? _errorNames[errorStatus] : "error " + errorStatus
            };
            position = varBinds.Offset;
            // Each binding is a SEQUENCE of OID and value. inner walks inside it while position
            // moves on to the next binding, so any extra elements in a binding are skipped.
            while (position < varBinds.Offset + varBinds.Count)
            {
                var varBind = Ber.Read(data, ref position, Ber.Sequence);
                var inner = varBind.Offset;
                var oid = new COID { OID = Ber.DecodeOid(Ber.Read(data, ref inner, Ber.ObjectIdentifier)) };
                byte valueTag;
                var value = Ber.Read(data, ref inner, out valueTag);
                Ber.DecodeValue(valueTag, value, oid);
                response.OIDs.Add(oid);
            }

            if (tag == ReportPdu)
            {
                var reported = response.OIDs.Select(o => o.OID).FirstOrDefault() ?? string.Empty;
                // The counter is the arc after the prefix, so 1.3.6.1.6.3.15.1.1.2.0 yields 2 and
                // the description usmStatsNotInTimeWindows. An OID without the prefix, or a
                // counter outside 1 to 6, becomes report plus the OID.
                var index = reported.StartsWith(UsmStatsPrefix) ? reported.Substring(UsmStatsPrefix.Length).Split('.')[0] : string.Empty;
                int counter;
                response.ErrorNumber = AuthorizationError;
                response.ErrorDescription = int.TryParse(index, out counter) && counter >= 1 && counter <= _usmStatsNames.Length
                    ? _usmStatsNames[counter - 1] : "report " + reported;
                // The reported counters are not values the caller asked for, so the OID list is
                // emptied.
                response.OIDs.Clear();
            }

            return response;
        }
    }
}
