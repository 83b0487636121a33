/*
 * Parses the whole datagram in the constructor by moving one byte offset forward through
 * ReadUInt32, which checks each read against the buffer length through EnsureAvailable. Each
 * sample is framed by its format and length. ParseFlowSample reads a flow sample's interfaces and
 * records and returns at most one PDU. Afterwards the packet is read-only, and the IFlowPacket
 * members expose the header values and the kept PDUs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using ValteMex.Logging;
using ValteMex.Netflow.Common;

namespace ValteMex.Orion.NetFlow
{
    /// <summary>
    /// One sFlow version 5 datagram. Each flow sample (compact or expanded) gives one PDU, from its sampled
    /// packet header (Ethernet or IPv4) or else from its sampled IPv4 data record; samples and records of
    /// other kinds are stepped over by their declared length. Samples without any interface index are
    /// dropped, and so are repeats of the same flow.
    /// </summary>
    internal sealed class SFlowV5Packet : IFlowPacket
    {
        private const int SampleFlow = 1;
        private const int SampleFlowExpanded = 3;
        private const int RecordRawHeader = 1;
        private const int RecordIPv4 = 3;
        /// <summary>
        /// The sFlow IPv4 data record is eight 32-bit words (length, protocol, source and
        /// destination address, source and destination port, TCP flags and ToS), so 8 × 4 = 32
        /// bytes.
        /// </summary>
        private const int IPv4RecordLength = 32;

        private static readonly Log _log = new Log();

        private readonly ArrayFragment<byte> _rawPacket;
        private readonly int _bufferLength;
        private readonly long _reportingIP;
        private readonly string _reportingIPAsString;
        private readonly DateTime _timeStamp;
        private readonly List<SFlowPDU> _pdus = new List<SFlowPDU>();
        private readonly long _flowSequence;
        private readonly long _sysUpTime;

        /// <exception cref="InvalidOperationException">The datagram is malformed or cut short.</exception>
        public SFlowV5Packet(ArrayFragment<byte> rawPacket, int bufferLength, IPAddress reportingIPAddress, DateTime timeStamp)
        {
            // 28 bytes is the shortest header: seven 32-bit words (version, address type, an IPv4
            // agent address, sub-agent id, sequence number, uptime and sample count).
            if (bufferLength < 28)
                throw new ArgumentException("Invalid sFlow packet size", "rawPacket");
            if (reportingIPAddress == null)
                throw new ArgumentNullException("reportingIPAddress");

            _rawPacket = rawPacket;
            _bufferLength = bufferLength;
            _timeStamp = timeStamp;
            _reportingIP = IPAddressConvertor.IPAddressToLong(reportingIPAddress);
            _reportingIPAsString = reportingIPAddress.ToString();

            int offset = 0;
            uint version = ReadUInt32(ref offset);
            if (version != 5)
                throw new UnsupportedProtocolVersionException("SFlow", (int)version);

            // The agent address is skipped; the datagram's source address is the reporting IP.
            uint addressType = ReadUInt32(ref offset);
            if (addressType == 1)
                offset += 4;
            else if (addressType == 2)
                offset += 16;
            else
                throw new InvalidOperationException(string.Format("Unsupported sFlow agent address type ({0})", addressType));

            offset += 4; // sub-agent id
            _flowSequence = ReadUInt32(ref offset);
            _sysUpTime = ReadUInt32(ref offset);
            uint sampleCount = ReadUInt32(ref offset);

            for (uint i = 0; i < sampleCount; i++)
            {
                uint format = ReadUInt32(ref offset);
                uint length = ReadUInt32(ref offset);
                EnsureAvailable(offset, length);
                // end can be computed as an int because EnsureAvailable has already rejected any
                // length larger than the bytes remaining.
                int end = offset + (int)length;
                // Formats of enterprise 0 only; the enterprise is in the upper 20 bits.
                if (format == SampleFlow || format == SampleFlowExpanded)
                {
                    SFlowPDU pdu = ParseFlowSample(offset, end, format == SampleFlowExpanded);
                    // Zero on both sides means no nonzero single ifIndex was given, so the flow
                    // cannot be tied to an interface.
                    if (pdu != null && (pdu.InputIfIndex > 0 || pdu.OutputIfIndex > 0))
                        _pdus.Add(pdu);
                }
                // Jumping to end, rather than to wherever parsing stopped, steps over unknown
                // sample formats and any trailing bytes inside a parsed sample.
                offset = end;
            }

            SFlowCommon.RemoveDuplicatePDUs(_pdus);
            _log.DebugFormat("Parsed sFlow v5 packet from {0}: {1} samples, {2} PDUs.", _reportingIPAsString, sampleCount, _pdus.Count);
        }

        /// <summary>
        /// Returns the PDU from the first raw header record whose protocol is Ethernet or IPv4;
        /// failing that, the PDU from the first IPv4 data record; and null when neither is present.
        /// offset and end are packet positions bounding the sample's body.
        /// </summary>
        private SFlowPDU ParseFlowSample(int offset, int end, bool expanded)
        {
            // The compact form has 4 + 4 = 8 bytes here; the expanded form splits the source id
            // into type and index words, so 4 + 4 + 4 = 12.
            offset += expanded ? 12 : 8; // sequence number, source id (type and index)
            long samplingRate = ReadUInt32(ref offset);
            offset += 8; // sample pool, drops
            uint input, output;
            if (expanded)
            {
                uint inputFormat = ReadUInt32(ref offset);
                input = ReadUInt32(ref offset);
                uint outputFormat = ReadUInt32(ref offset);
                output = ReadUInt32(ref offset);
                // Format 0 is a single ifIndex; discards and multiple interfaces give no index.
                if (inputFormat != 0) input = 0;
                if (outputFormat != 0) output = 0;
            }
            else
            {
                input = ReadUInt32(ref offset);
                output = ReadUInt32(ref offset);
                // The top two bits give the format, as above; the low 30 bits the value.
                if (input >> 30 != 0) input = 0;
                if (output >> 30 != 0) output = 0;
            }

            uint recordCount = ReadUInt32(ref offset);
            // Held back instead of returned at once, so that a raw header record later in the
            // sample still takes precedence.
            SFlowPDU fromIPv4Record = null;
            for (uint r = 0; r < recordCount; r++)
            {
                uint format = ReadUInt32(ref offset);
                uint length = ReadUInt32(ref offset);
                EnsureAvailable(offset, length);
                if (offset + length > end)
                    throw new InvalidOperationException("sFlow flow record exceeds its sample.");

                // The 16 bytes are the four words before the header bytes: protocol, frame length,
                // stripped byte count and header length.
                if (format == RecordRawHeader && length >= 16)
                {
                    // A separate cursor, so offset stays at the record start and the record is
                    // stepped over by its full length below.
                    int position = offset;
                    var protocol = (SFLHeader_protocol)ReadUInt32(ref position);
                    position += 8; // frame length, stripped
                    uint headerLength = ReadUInt32(ref position);
                    // The header must fit in what the record holds after its 16-byte preamble; a
                    // 64-byte record, for example, allows up to 48 header bytes.
                    if (headerLength > 0 && headerLength <= length - 16)
                    {
                        var header = new FlowBuffer(_rawPacket, position, (int)headerLength);
                        if (protocol == SFLHeader_protocol.SFLHEADER_ETHERNET_ISO8023)
                            return SFlowRawHeaderEthernetPDU.CreateHeaderEthernet(header, _reportingIP, samplingRate, (int)input, (int)output, _sysUpTime);
                        if (protocol == SFLHeader_protocol.SFLHEADER_IPv4)
                            return new SFlowRawHeaderIPv4PDU(header, _reportingIP, samplingRate, (int)input, (int)output, _sysUpTime);
                    }
                }
                else if (format == RecordIPv4 && length >= IPv4RecordLength && fromIPv4Record == null)
                {
                    fromIPv4Record = new SFlowIPv4PDU(new FlowBuffer(_rawPacket, offset, IPv4RecordLength), _reportingIP, samplingRate, (int)input, (int)output, _sysUpTime);
                }
                // Also steps over records of other formats, raw headers of other protocols and any
                // padding after the header bytes.
                offset += (int)length;
            }
            return fromIPv4Record;
        }

        private uint ReadUInt32(ref int offset)
        {
            EnsureAvailable(offset, 4);
            uint value = CommonPacketHelper.DecodeUInt32(_rawPacket, offset);
            offset += 4;
            return value;
        }

        private void EnsureAvailable(int offset, long count)
        {
            // Written as count > _bufferLength - offset so that no sum can overflow; with a
            // 100-byte buffer and offset 96, a count of 4 passes and a count of 5 throws.
            if (offset < 0 || count < 0 || count > _bufferLength - offset)
                throw new InvalidOperationException(string.Format("sFlow packet data at offset {0} exceeds the packet size ({1}).", offset, _bufferLength));
        }

        public long FlowSequence { get { return _flowSequence; } }
        public int PacketSize { get { return _bufferLength; } }
        public DateTime PacketTimeStamp { get { return _timeStamp; } }
        public int PDURecordCount { get { return _pdus.Count; } }
        public long ReportingIP { get { return _reportingIP; } }
        public string ReportingIPAsString { get { return _reportingIPAsString; } }
        public long SysUpTime { get { return _sysUpTime; } }
        public int Version { get { return 5; } }
        public NetFlowType FlowType { get { return NetFlowType.SFlow; } }

        public IFlowPDU GetPDU(int pduNumber)
        {
            if (pduNumber < 0 || pduNumber >= _pdus.Count)
                throw new ArgumentOutOfRangeException("pduNumber", pduNumber, "");
            return _pdus[pduNumber];
        }

        public IEnumerator<IFlowPDU> GetEnumerator()
        {
            foreach (SFlowPDU pdu in _pdus)
                yield return pdu;
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
