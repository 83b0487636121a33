/*
 * Parses the sampled Ethernet frame in an sFlow raw packet header to find the IP packet it
 * carries. CreateHeaderEthernet walks the frame with a running offset: it skips both MAC
 * addresses, an optional 802.1Q VLAN tag and any 802.3 LLC/SNAP encapsulation to reach the
 * network-layer ether type. It returns null for short frames, raw IPX, unknown encapsulation or
 * anything that is not a valid IPv4 header. Otherwise it builds an IPv4 PDU over the remaining
 * bytes and wraps it. Every flow property then reads from that inner PDU.
 */
using System;

using ValteMex.Netflow.Common;

namespace ValteMex.Orion.NetFlow
{
    internal class SFlowRawHeaderEthernetPDU : SFlowRawHeaderPDU
    {
        /// <summary>
        /// Inner IP-layer PDU that every overridden property forwards to. It is set once in the
        /// constructor and is never null.
        /// </summary>
        private SFlowRawHeaderPDU _IpInformation;

        #region Constructors

        /// <summary>
        /// Private, so instances come only from CreateHeaderEthernet, which passes an inner PDU it
        /// has already parsed. The base class still receives the whole frame buffer.
        /// </summary>
        private SFlowRawHeaderEthernetPDU(FlowBuffer headerBuffer, long reportingIPAddress, long sampleRate, int inputInterface, int outputInterface, long sysUpTime, SFlowRawHeaderPDU ipInformation)
            : base(headerBuffer, reportingIPAddress, sampleRate, inputInterface, outputInterface, sysUpTime)
        {
            if (ipInformation == null)
            {
                throw new ArgumentNullException("ipInformation");
            }

            _IpInformation = ipInformation;
        }

        internal static SFlowRawHeaderEthernetPDU CreateHeaderEthernet(FlowBuffer headerBuffer, long reportingIPAddress, long sampleRate, int inputInterface, int outputInterface, long sysUpTime)
        {
            // Running byte offset into the frame; each header section that is recognised advances
            // it.
            int buffPos = 0;
            int headerLength = headerBuffer.Length;

            // minimum ethernet header is 14 bytes
            if (headerBuffer.Length < 14)
                return null;

            ///
            /// Ethernet Layer 2 Header
            /// 

            // first 6 bytes are dest mac
            buffPos += 6;
            // second 6 bytes are source mac
            buffPos += 6;

            // next 2 bytes are ether type
            var etherType = headerBuffer.GetUInt16(buffPos);
            // For an untagged frame buffPos is now 14, the first byte after the Ethernet II
            // header.
            buffPos += 2;

            // optional 4-byte VLAN tag
            // contains 2-byte priority + CFI/VLAN id combo then 2 bytes of actual ether type
            if (etherType == 0x8100)
            {
                ushort vlanInfo = headerBuffer.GetUInt16(buffPos);
                // Skipping the 2-byte tag control field puts the real ether type next; after it
                // buffPos is 18 instead of 14.
                buffPos += 2;

                // read 2 bytes for next ether type
                etherType = headerBuffer.GetUInt16(buffPos);
                buffPos += 2;
            }


            // Requires 34 bytes: 14 for Ethernet plus a 20-byte minimal IPv4 header. The extra
            // bytes of a VLAN tag or SNAP header are covered by the later check relative to
            // buffPos.
            if (headerBuffer.Length < 14 + 20)
                return null;

            ///
            /// ethertypes here: http://en.wikipedia.org/wiki/EtherType#Ethernet_Type_II_frames
            /// 
            // look for 802.3 Ethernet and 802.3 Novell raw IPX packets
            if (etherType == 0x200 || etherType == 0x201 || 
                etherType == 0x0600 /* 802.3 novell raw ipx packets */)
            {
                // raw IPX starts with two 0xff bytes followed by the length
                bool isRawIpx = headerBuffer[buffPos] == 0xff && headerBuffer[buffPos + 1] == 0xff;
                // Example: bytes ff ff 00 40 give isRawIpx true and a length of 64, which lies
                // within 30 to 576, so the frame is dropped.
                ushort payloadLength = headerBuffer.GetUInt16(buffPos + 2);
                if (isRawIpx && payloadLength >= 30 && payloadLength <= 576)
                    return null;
            }

            // values up to 1500 are an 802.3 length instead of an ether type
            if (etherType <= 1500)
            {
                // LLC/SNAP header: DSAP 0xaa, SSAP 0xaa, control 0x03
                if (headerBuffer[buffPos] == 0xaa && headerBuffer[buffPos + 1] == 0xaa && headerBuffer[buffPos + 2] == 0x03)
                {
                    // Skips the 3-byte DSAP, SSAP and control fields.
                    buffPos += 3;

                    // 24-bit OUI must be zero
                    if (headerBuffer[buffPos] != 0 || headerBuffer[buffPos + 1] != 0 || headerBuffer[buffPos + 2] != 0)
                        return null;

                    // Skips the OUI and reads the real ether type. In an untagged frame this
                    // leaves buffPos at 22.
                    buffPos += 3;
                    etherType = headerBuffer.GetUInt16(buffPos);
                    buffPos += 2;
                }
                // non-snap encapsulation, payload is treated as IPv4
                else if (headerBuffer[buffPos] == 0x06 && headerBuffer[buffPos + 1] == 0x06 && (headerBuffer[buffPos + 2] & 0x01) > 0)
                {
                    // Skips the 3-byte LLC header and forces the IPv4 branch below.
                    buffPos += 3;
                    etherType = 0x0800;
                }
                else
                    return null;
            }

            SFlowRawHeaderPDU ipInfo = null;
            if (etherType == 0x800 /* IPv4 */)
            {
                // headerLength is the full frame length, so this counts only the bytes after every
                // header already skipped.
                if (headerLength - buffPos < 20)
                {
                    return null; // not enough bytes left to parse v4 header
                }

                // The high nibble of the first IP byte is the version.
                var tmpVersion = headerBuffer[buffPos] >> 4;
                if (tmpVersion != 4)
                    return null;

                // The low nibble is the header length in 32-bit words. Example: 0x45 gives version
                // 4 and 5 words, which is 20 bytes. Values below 5 cannot hold a valid header.
                var tmpHeaderSize = (headerBuffer[buffPos] & 0x0f);
                if (tmpHeaderSize < 5)
                    return null;

                // The sub-buffer starts at the IP header, so the IPv4 PDU reads its fields from
                // offset 0.
                FlowBuffer ipBuffer = new FlowBuffer(headerBuffer, buffPos, headerBuffer.Length - buffPos);
                ipInfo = new SFlowRawHeaderIPv4PDU(ipBuffer, reportingIPAddress, sampleRate, inputInterface, outputInterface, sysUpTime);
            }

            // An IPv6 frame whose version nibble is not 6 is rejected here. One that passes still
            // reaches the null check below, because only the IPv4 branch sets ipInfo.
            if (etherType == 0x86DD /* IPv6 */ && headerBuffer[buffPos] >> 4 != 6)
            {
                return null;
            }

            // Any ether type other than IPv4 leaves ipInfo null and ends here.
            if (ipInfo == null)
                return null;

            return new SFlowRawHeaderEthernetPDU(headerBuffer, reportingIPAddress, sampleRate, inputInterface, outputInterface, sysUpTime, ipInfo);
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// This property and every one after it return the inner PDU's value unchanged. Layer 2
        /// data adds nothing to addresses, ports or protocol.
        /// </summary>
        public override string DestinationIPAddress
        {
            get
            {
                return _IpInformation.DestinationIPAddress;
            }
        }

        public override double DestinationIPAddressToDouble
        {
            get
            {
                return _IpInformation.DestinationIPAddressToDouble;
            }
        }

        public override uint DestinationIPAddressToUInt
        {
            get
            {
                return _IpInformation.DestinationIPAddressToUInt;
            }
        }

        public override int DestinationPort
        {
            get
            {
                return _IpInformation.DestinationPort;
            }
        }

        public override byte IPProtocolType
        {
            get
            {
                return _IpInformation.IPProtocolType;
            }
        }

        public override long NumberOfLayer3Octets
        {
            get
            {
                return _IpInformation.NumberOfLayer3Octets;
            }
        }

        public override string SourceIPAddress
        {
            get
            {
                return _IpInformation.SourceIPAddress;
            }
        }

        public override double SourceIPAddressToDouble
        {
            get
            {
                return _IpInformation.SourceIPAddressToDouble;
            }
        }

        public override uint SourceIPAddressToUInt
        {
            get
            {
                return _IpInformation.SourceIPAddressToUInt;
            }
        }

        public override int SourcePort
        {
            get
            {
                return _IpInformation.SourcePort;
            }
        }

        public override short TOS
        {
            get
            {
                return _IpInformation.TOS;
            }
        }

        /// <summary>
        /// AS numbers come from the inner PDU as well, not from the Ethernet frame.
        /// </summary>
        public override int SourceAS
        {
            get
            {
                return _IpInformation.SourceAS;
            }
        }

        public override int DestinationAS
        {
            get
            {
                return _IpInformation.DestinationAS;
            }
        }

        #endregion Properties
    }
}
