using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;

using ValteMex.Logging;
using ValteMex.Netflow.Common;

namespace ValteMex.Orion.NetFlow
{
    /// <summary>
    /// This class will parse the sFlowV4 packets.  It does not cover
    /// all available fields in the packet yet, but does provide flow information for packets with flow
    /// type 1.
    /// </summary>
    internal class SFlowV4Packet : IFlowPacket
    {
        /// <summary>
        /// Decodes an sFlow v2 or v4 datagram, where every field is a big-endian 32-bit word, into
        /// flow PDUs; counter samples and extended data are read only to step over them.
        /// </summary>
        private static readonly Log log = new Log();

        ///<summary>
        /// Specifies the variable length counter types
        ///</summary>
        private enum CounterType : int
        {
            Generic = 1,
            Ethernet = 2,
            TokenRing = 3,
            Fddi = 4,
            Vg = 5,
            Wan = 6,
            Vlan = 7
        }

        /// <summary>
        /// Specifies sFlowV4 extended information types numbers.
        /// </summary>
        private enum ExtendedInformationType : int
        {
            Switch = 1,
            Router,
            Gateway,
            User,
            Url
        }

        /// <summary>
        /// Specifices sFlowV4 packet information types.
        /// </summary>
        private enum PacketInformationType : int
        {
            Header = 1,
            IpV4,
            IpV6
        }

        private readonly ArrayFragment<byte> rawPacket;
        private readonly int bufferLength;
        private readonly long reportingIP;
        private readonly string reportingIPAsString;
        private long flowSequence;
        private long sysUpTime;
        private readonly DateTime timeStamp;
        private readonly int supportedVersion;

        private List<SFlowPDU> pdus;

        /// <summary>
        /// Initializes a new instance of the <see cref="SFlowV4Packet"/> class.
        /// </summary>
        /// <param name="rawPacket">A <see cref="ArrayFragment&lt;byte&gt;"/> representing a buffer containing the sFlow packet.</param>
        /// <param name="bufferLength">Size of the buffer.</param>
        /// <exception cref="ArgumentException">Thrown when an invalid sFlow packet is detected.</exception>
        public SFlowV4Packet( int version, ArrayFragment<byte> rawPacket, int bufferLength, IPAddress reportingIPAddress, DateTime timeStamp )
        {
            switch (version)
            {
                case 4:
                case 2:

                    // 20 bytes is the shortest header read here: version, address type, an IPv4
                    // address, sequence number and uptime.
                    if ( bufferLength < 20 )
                    {
                        throw new ArgumentException( "Invalid sFlow packet size", "rawPacket" );
                    }

                    if ( reportingIPAddress == null )
                    {
                        throw new ArgumentNullException( "reportingIPAddress" );
                    }

                    // ParsePacket compares the version word in the data against this value, so it
                    // has to be set before parsing.
                    this.supportedVersion = version;

                    this.rawPacket = rawPacket;
                    this.bufferLength = bufferLength;
                    this.timeStamp = timeStamp;
                    this.reportingIP = IPAddressConvertor.IPAddressToLong( reportingIPAddress );
                    this.reportingIPAsString = reportingIPAddress.ToString();

                    ParsePacket();
                    break;
                default:
                    throw new ArgumentException( "Unsupported version specified, only versions 2 and 4 are supported.", "version" );
            }
        }

        /// <summary>
        /// Gets the number of sFlow records contained in the packet.
        /// </summary>
        /// <value>The number of sflow records.</value>
        public int PDURecordCount
        {
            get { return this.pdus.Count; }
        }

        /// <summary>
        /// Gets the sequence number of the packet.
        /// </summary>
        /// <value>The flow sequence.</value>
        public long FlowSequence
        {
            get { return this.flowSequence; }
        }

        /// <summary>
        /// Extracts a single sFlow record.
        /// </summary>
        /// <param name="pduIndex">Index of the record to extract.  Should range from 0 to PDURecordCount-1 </param>
        /// <returns>The PDU representing the record.</returns>
        /// <exception cref="ArgumentOutOfRangeException">Thrown when an invalid record index is specified.</exception>
        public IFlowPDU GetPDU( int pduIndex )
        {
            return this.pdus[pduIndex];
        }

        /// <summary>
        /// Gets the size of the packet.
        /// </summary>
        /// <value>The size of the packet in bytes.</value>
        public int PacketSize
        {
            get { return this.bufferLength; }
        }

        /// <summary>
        /// Gets the packet time stamp.
        /// </summary>
        /// <value>The packet time stamp.</value>
        public DateTime PacketTimeStamp
        {
            get { return this.timeStamp; }
        }

        /// <summary>
        /// Gets the reporting IP.
        /// </summary>
        /// <value>The reporting IP.</value>
        public long ReportingIP
        {
            get { return this.reportingIP; }
        }

        /// <summary>
        /// Gets the reporting IP as string.
        /// </summary>
        /// <value>The reporting IP as string.</value>
        public string ReportingIPAsString
        {
            get { return this.reportingIPAsString; }
        }

        /// <summary>
        /// Gets the time in miliseconds since the sFlow device booted.
        /// </summary>
        /// <value>The sys up time.</value>
        public long SysUpTime
        {
            get { return this.sysUpTime; }
        }

        /// <summary>
        /// Gets the packet version.
        /// </summary>
        /// <value>The packet version.</value>
        public int Version
        {
            get { return this.supportedVersion; }
        }

        public NetFlowType FlowType
        {
            get { return NetFlowType.SFlow; }
        }

        #region IEnumerable<SFlowPDU> Members

        /// <summary>
        /// Returns an enumerator that iterates through the collection.
        /// </summary>
        /// <returns>
        /// A <see cref="T:System.Collections.Generic.IEnumerator`1"></see> that can be used to iterate through the collection.
        /// </returns>
        public IEnumerator<IFlowPDU> GetEnumerator()
        {
            foreach ( IFlowPDU pdu in this.pdus )
                yield return pdu;
        }

        #endregion

        #region IEnumerable Members

        /// <summary>
        /// Returns an enumerator that iterates through a collection.
        /// </summary>
        /// <returns>
        /// An <see cref="T:System.Collections.IEnumerator"></see> object that can be used to iterate through the collection.
        /// </returns>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Reads a big-endian int and moves the offset past it.
        /// </summary>
        private int ReadInt( ref int index )
        {
            int value = this.ReadInt( index );
            index += 4; // sizeof(int);

            return value;
        }

        private int ReadInt( int index )
        {
            this.EnsureAvailable( index, 4 );

            ArrayFragment<byte> buffer = this.rawPacket;
            // Bytes are combined most significant first, so 00 00 01 02 gives 258.
            return ( Convert.ToInt32( buffer[index] ) << 24 ) +
                   ( Convert.ToInt32( this.rawPacket[index + 1] ) << 16 ) +
                   ( Convert.ToInt32( this.rawPacket[index + 2] ) << 8 ) +
                    Convert.ToInt32( this.rawPacket[index + 3] );
        }

        private UInt32 ReadUInt32( ref int index )
        {
            this.EnsureAvailable( index, 4 );

            UInt32 value = CommonPacketHelper.DecodeUInt32( this.rawPacket, index );
            index += 4; // sizeof(int);

            return value;
        }

        private void ParsePacket()
        {
            log.DebugFormat("Begin parse sFlow v{0} packet from device with IP {1}.", this.Version, this.reportingIPAsString);

            int offset = 0;

            int version = ReadInt( ref offset );
            // The constructor's version must match the one in the packet; v2 and v4 lay out the
            // gateway extension differently.
            if (version != Version)
            {
                throw new UnsupportedProtocolVersionException("SFlow", version);
            }

            // The agent address is only skipped; the reporting IP passed to the constructor is
            // used instead.
            SkipAddress( ref offset );

            this.flowSequence = ReadUInt32( ref offset );
            this.sysUpTime = ReadUInt32( ref offset );

            UInt32 sampleCount = this.ReadUInt32( ref offset );
            // A datagram with no samples is rejected outright rather than yielding an empty PDU
            // list.
            if ( sampleCount < 1 )
            {
                throw new InvalidOperationException( String.Format( "Invalid number of sFlow samples ({0})", sampleCount ) );
            }

            log.DebugFormat("Parsed sFlow v{0} header. FlowSequence={1}, SysUpTime={2}, Number of Samples: {3}.", version, this.flowSequence, this.sysUpTime, sampleCount);

            int flowsCount, countersCount;
            this.ParseSamples( offset, sampleCount, out flowsCount, out countersCount );

            log.DebugFormat("Parsed samples, valid PDUs count: {0}, Flow samples count: {1}, Counters samples count: {2}.",
                this.pdus.Count, flowsCount, countersCount);

            if (flowsCount == 0 && countersCount > 0)
            {
                log.Debug("sFlow packet contains only counters samples and no flow samples.");
            }

            // Duplicates are removed after all samples are parsed, so PDURecordCount may be below
            // the number of flow samples.
            SFlowCommon.RemoveDuplicatePDUs(this.pdus);
            log.DebugFormat("Removed duplicated PDUs, final valid PDUs count: {0}.", this.pdus.Count);

            if (this.pdus.Count < 1)
            {
                log.DebugFormat("sFlow packet has no valid flow samples (IPv4 Data or Raw Header IPv4 records).");
            }
        }

        private void ParseSamples( int offset, uint sampleCount, out int flowsCount, out int countersCount )
        {
            this.pdus = new List<SFlowPDU>();
            int flowSamples = 0;
            int countersSamples = 0;

            for ( uint i = 0; i < sampleCount; i++ )
            {
                SampleType sampleType = (SampleType)this.ReadInt( ref offset );
                if (sampleType == SampleType.SFLFLOW_SAMPLE)
                {
                    flowSamples++;
                    SFlowPDU pdu = this.ParseFlowSample(ref offset);
                    // A flow sample is kept only when at least one of its interface indexes is
                    // positive; PDUs without any interface are dropped.
                    if (pdu != null && ( pdu.InputIfIndex > 0 || pdu.OutputIfIndex > 0))
                    {
                        this.pdus.Add(pdu);
                    }
                }
                else if (sampleType == SampleType.SFLCOUNTERS_SAMPLE)
                {
                    countersSamples++;
                    log.Debug("Counters sample encountered in sFlow packet, skipping.");
                    this.SkipCountersSample(ref offset);
                    // A counter sample is read only to keep the offset aligned for the next
                    // sample.
                    continue;
                }
                else
                {
                    // An unknown sample type stops the whole packet, since its length, and so the
                    // next sample's offset, is unknown.
                    throw new InvalidOperationException(String.Format("Unknown sample type ({0}) encountered in sFlow packet.", sampleType));
                }
            }

            flowsCount = flowSamples;
            countersCount = countersSamples;
        }

        private SFlowPDU ParseFlowSample( ref int offset )
        {
            // skip sequence number and source id
            offset += 4;
            // These fixed steps do no bounds check; the next read checks the offset.
            offset += 4;

            // read sample rate
            long samplingRate = this.ReadUInt32( ref offset );

            // skip sample pool
            offset += 4;

            // skip drops
            offset += 4;

            // get input and output interfaces indexes
            uint inputInterface = this.ReadUInt32( ref offset );
            uint outputInterface = this.ReadUInt32( ref offset );
            // With the top bit set the output value is not a single interface index, so it is
            // treated as no output interface (0).
            if (outputInterface >> 31 == 1)
            {
                // the most significant bit is 1
                outputInterface = 0;
            }

            // get packet information type
            PacketInformationType pit = (PacketInformationType)this.ReadInt( ref offset );

            log.DebugFormat("Parsed sFlow flow sample header, SamplingRate={0}, InputInterface={1}, OutputInterface={2}, PacketType={3}.",
                samplingRate, inputInterface, outputInterface, pit);

            // parse out the actual packet
            SFlowPDU pdu = null;
            switch (pit)
            {
                case PacketInformationType.Header:
                    pdu = this.ParseSampledHeader(ref offset, this.reportingIP, samplingRate, (int)inputInterface, (int)outputInterface);
                    break;
                case PacketInformationType.IpV4:
                    pdu = this.ParseSampledIpV4(ref offset, this.reportingIP, samplingRate, (int)inputInterface, (int)outputInterface);
                    break;
                case PacketInformationType.IpV6:
                    log.Debug("IPv6 packet data type in sFlow packet encountered, skipping.");
                    // The IPv6 record is stepped over by a fixed 56 bytes without being parsed.
                    offset += 56;
                    break;
                default:
                    throw new InvalidOperationException(String.Format("Unknown sFlow packet data type ({0}) encountered.", pit));
            }

            // A null PDU comes from IPv6 records and from header protocols other than Ethernet and
            // IPv4.
            if (pdu != null)
            {
                log.DebugFormat("Parsed sFlow flow sample. Source: {0}:{1}; Dest: {2}:{3}; " +
                                "Protocol: {4}; ToS: {5}; Bytes: {6}; Packets: {7}.",
                    pdu.SourceIPAddress, pdu.SourcePort, pdu.DestinationIPAddress, pdu.DestinationPort,
                    pdu.IPProtocolType, pdu.TOS, pdu.NumberOfLayer3Octets, pdu.NumberOfPackets);
            }
            else
            {
                log.DebugFormat("Invalid PDU encountered.");
            }

            // skip extended data
            this.SkipExtendedData(ref offset);

            return pdu;
        }

        /// <summary>
        /// Skip over the extended data, use to skip over the extneded data which the CollecterManager does not use (e.g. counters port)
        /// </summary>
        /// <param name="offset"></param>
        private void SkipExtendedData( ref int offset )
        {
            uint extendedDataCount = this.ReadUInt32( ref offset );

            log.DebugFormat("Skipping over sFlow extended data, Extended data count: {0}", extendedDataCount);

            // Each unknown type throws, since its length cannot be known and the rest of the
            // sample could not be found.
            for ( int i = 0; i < extendedDataCount; i++ )
            {
                ExtendedInformationType eit = (ExtendedInformationType)this.ReadInt( ref offset );

                switch ( eit )
                {
                    // SFLExtended_SW data type, jump the 16 bytes of SW data
                    case ExtendedInformationType.Switch:
                        offset += 16;
                        break;

                    // SFLExtended_Router data type, jump the address (IPv4/6), 4 bytes length mask, and 4 bytes next hop length
                    case ExtendedInformationType.Router:
                        SkipAddress( ref offset );
                        offset += 8;
                        break;

                    // SFLExtended_Gateway_PDU data type
                    case ExtendedInformationType.Gateway:
                        // In v2 the gateway record holds a single AS path array; in v4 it holds a
                        // list of paths, each with its own communities array.
                        if ( Version == 2 )
                        {
                            // skip over next hop, as,spas, communities and localpref fields
                            offset += 12;

                            UInt32 size = this.ReadUInt32( ref offset );
                            // The count is in 32-bit words and widened to long so that count*4
                            // cannot overflow before the bounds check.
                            this.SkipBytes( ref offset, ( long )size * 4 );
                        }
                        else
                        {
                            offset += 12; // skip next hop address(IPv4/6) and AS number

                            UInt32 pathsCount = ReadUInt32( ref offset );
                            for ( uint j = 0; j < pathsCount; j++ )
                            {
                                offset += 4; // skip source-as

                                UInt32 communitiesCount = this.ReadUInt32( ref offset );
                                this.SkipBytes( ref offset, ( long )communitiesCount * 4 );
                            }

                            UInt32 size = this.ReadUInt32( ref offset );
                            this.SkipBytes( ref offset, ( long )size * 4 );
                            offset += 4; // skip localpref
                        }
                        break;

                    case ExtendedInformationType.User:
                        this.SkipString( ref offset ); // skip src user
                        this.SkipString( ref offset ); // skip dst user
                        break;

                    case ExtendedInformationType.Url:
                        offset += 4; // skip direction
                        this.SkipString( ref offset );
                        break;

                    default:
                        throw new InvalidOperationException( String.Format( "Unknown extended information type encountered ({0}).", eit ) );
                }
            }
        }

        private void SkipAddress( ref int offset )
        {
            AddressType addressType = (AddressType)this.ReadInt( ref offset );

            switch ( addressType )
            {
                case AddressType.IP_V4:
                    offset += 4;
                    break;
                case AddressType.IP_V6:
                    offset += 16;
                    break;
                default:
                    throw new InvalidOperationException( String.Format( "Unsupported sFlow packet IP address version ({0})", addressType ) );
            }
        }

        /// <summary>
        /// Strings are a length word followed by bytes padded to a 4-byte boundary, so length 5
        /// skips 8 bytes.
        /// </summary>
        private void SkipString( ref int offset )
        {
            var length = this.ReadUInt32( ref offset );

            // A zero length wraps in GetNearestMultipleOfFour to a huge value, which
            // EnsureAvailable then rejects.
            this.SkipBytes( ref offset, this.GetNearestMultipleOfFour( length ) );
        }

        private void EnsureAvailable( int offset, long count )
        {
            // Comparing count to bufferLength minus offset avoids the overflow that offset plus
            // count could cause.
            if ( offset < 0 || count < 0 || count > this.bufferLength - offset )
            {
                throw new InvalidOperationException( String.Format( "sFlow packet data at offset {0} exceeds the packet size ({1}).", offset, this.bufferLength ) );
            }
        }

        /// <summary>
        /// The cast to int is reached only after EnsureAvailable has kept count within the buffer.
        /// </summary>
        private void SkipBytes( ref int offset, long count )
        {
            this.EnsureAvailable( offset, count );
            offset += (int)count;
        }

        /// <summary>
        /// Each counter type has a fixed body length, so a known type is skipped in one step.
        /// </summary>
        private void SkipCountersSample( ref int offset )
        {
            // move past sequence number and source id type/index
            offset += 4;
            offset += 4;

            // move past the sample count
            offset += 4;

            CounterType type = (CounterType)this.ReadInt( ref offset );
            log.DebugFormat("Skipping over sFlow counters sample, CounterType={0}.", type);

            switch ( type )
            {
                case CounterType.Generic:
                    offset += 88;
                    break;
                case CounterType.Ethernet:
                    offset += 140;
                    break;
                case CounterType.TokenRing:
                    offset += 160;
                    break;
                case CounterType.Fddi:
                    offset += 88;
                    break;
                case CounterType.Vg:
                    offset += 168;
                    break;
                case CounterType.Wan:
                    offset += 88;
                    break;
                case CounterType.Vlan:
                    offset += 28;
                    break;
                default:
                    throw new InvalidOperationException( String.Format( "Unsupported counter type ({0}) encountered in sFlow packet.", type ) );
            }
        }

        private SFlowPDU ParseSampledHeader( ref int offset, long reportingIpAddress, long sampleRate, int inputInterface, int outputInterface )
        {
            // get header protocol
            SFLHeader_protocol headerProtocol = (SFLHeader_protocol)ReadInt( ref offset );

            // skip frame length
            offset += 4;

            // get header length
            uint headerLength = ReadUInt32( ref offset );

            log.DebugFormat("Parsing sFlow flow sampled header, Protocol: {0}, HeaderLength={1}.", headerProtocol, headerLength);

            // The declared header length must fit in the buffer before the FlowBuffer views it.
            this.EnsureAvailable( offset, headerLength );

            // parse PDU
            SFlowPDU pdu = null;
            if ( headerProtocol == SFLHeader_protocol.SFLHEADER_ETHERNET_ISO8023 )
            {
                FlowBuffer raw = new FlowBuffer( this.rawPacket, offset, ( int )headerLength );
                pdu = SFlowRawHeaderEthernetPDU.CreateHeaderEthernet( raw, reportingIpAddress, sampleRate, inputInterface, outputInterface, this.sysUpTime );
            }
            else if ( headerProtocol == SFLHeader_protocol.SFLHEADER_IPv4 )
            {
                FlowBuffer raw = new FlowBuffer( this.rawPacket, offset, ( int )headerLength );
                pdu = new SFlowRawHeaderIPv4PDU( raw, reportingIpAddress, sampleRate, inputInterface, outputInterface, this.sysUpTime );
            }

            // move past the header - they are padded so move past in multiples of 4
            headerLength = GetNearestMultipleOfFour( headerLength );
            offset += ( int )( headerLength );

            return pdu;
        }

        private SFlowPDU ParseSampledIpV4( ref int offset, long reportingIpAddress, long sampleRate, int inputInterface, int outputInterface )
        {
            // An IPv4 record is a fixed 32-byte block.
            this.EnsureAvailable( offset, 32 );

            FlowBuffer raw = new FlowBuffer( this.rawPacket, offset, 32 );
            offset += 32;

            return new SFlowIPv4PDU( raw, reportingIpAddress, sampleRate, inputInterface, outputInterface, this.sysUpTime );
        }

        /// <summary>
        /// Rounds up to a multiple of 4, for example 5 to 8 and 8 to 8; 0 wraps in uint arithmetic
        /// to a very large value.
        /// </summary>
        private uint GetNearestMultipleOfFour( uint val )
        {
            // get the nearest multiple of four (number of bytes in a uint)
            return ( ( ( val - 1 ) / 4 ) + 1 ) * 4u;
        }

        #endregion
    }
}
