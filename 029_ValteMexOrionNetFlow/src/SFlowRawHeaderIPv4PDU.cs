using System;
using System.Linq;
using System.Text;

namespace ValteMex.Orion.NetFlow
{
    internal partial class SFlowRawHeaderIPv4PDU : SFlowRawHeaderPDU
    {
        /// <summary>
        /// Size of an IPv4 header with no options.
        /// </summary>
        internal const int SIZEOF_STRUCT_MYIPHDR = 20;
        /// <summary>
        /// Caches ContainsPorts so the check runs once per instance.
        /// </summary>
        private bool? _ContainsPorts;

        public SFlowRawHeaderIPv4PDU(FlowBuffer headerBuffer, long reportingIPAddress, long sampleRate, int inputInterface, int outputInterface, long sysUpTime)
            : base(headerBuffer, reportingIPAddress, sampleRate, inputInterface, outputInterface, sysUpTime)
        {

        }

        /// <summary>
        /// The PDU string representation of the destination IP address
        /// </summary>
        public override string DestinationIPAddress
        {
            get
            {
                StringBuilder ipAddrString = new StringBuilder(16);
                // Bytes 16-19 of the IPv4 header hold the destination address.
                ipAddrString.Append(buffer[16]);
                ipAddrString.Append('.');
                ipAddrString.Append(buffer[17]);
                ipAddrString.Append('.');
                ipAddrString.Append(buffer[18]);
                ipAddrString.Append('.');
                ipAddrString.Append(buffer[19]);
                return ipAddrString.ToString();
            }
        }

        /// <summary>
        /// The PDU double representation of the destination IP address
        /// </summary>
        public override double DestinationIPAddressToDouble
        {
            get
            {
                return Convert.ToDouble(buffer[16]) * 1000000000 +
                       Convert.ToDouble(buffer[17]) * 1000000 +
                       Convert.ToDouble(buffer[18]) * 1000 +
                       Convert.ToDouble(buffer[19]);
            }
        }

        /// <summary>
        /// The PDU unsigned integer representation of the destination IP address
        /// </summary>
        public override uint DestinationIPAddressToUInt
        {
            get
            {
                return (Convert.ToUInt32(buffer[16]) << 24) +
                       (Convert.ToUInt32(buffer[17]) << 16) +
                       (Convert.ToUInt32(buffer[18]) << 8) +
                       Convert.ToUInt32(buffer[19]);
            }
        }

        /// <summary>
        /// The PDU destination port
        /// </summary>
        public override int DestinationPort
        {
            get
            {
                if (ContainsPorts)
                {
                    // The destination port is the second 16-bit word of the TCP or UDP header.
                    return buffer.GetUInt16(OffsetToNextProtocolLayer + 2);
                }

                // Returns 0 without ports, whereas SourcePort returns -1.
                return 0;
            }
        }

        /// <summary>
        /// The PDU type of protocol
        /// </summary>
        public override byte IPProtocolType
        {
            get
            {
                // Byte 9 of the IPv4 header is the protocol field.
                return (Convert.ToByte(buffer[9]));
            }
        }

        /// <summary>
        /// The PDU length of package
        /// </summary>
        public override long NumberOfLayer3Octets
        {
            get
            {
                // Bytes 2-3 are the big-endian total length, scaled by the sample rate: a
                // 1500-byte packet at rate 100 counts as 150000 octets.
                return ((Convert.ToInt32(buffer[2]) << 8) + Convert.ToInt32(buffer[3])) * sampleRate;
            }
        }

        /// <summary>
        /// The PDU string representation of the source IP address
        /// </summary>
        public override string SourceIPAddress
        {
            get
            {
                StringBuilder ipAddrString = new StringBuilder(16);
                ipAddrString.Append(buffer[12]);
                ipAddrString.Append('.');
                ipAddrString.Append(buffer[13]);
                ipAddrString.Append('.');
                ipAddrString.Append(buffer[14]);
                ipAddrString.Append('.');
                ipAddrString.Append(buffer[15]);
                return ipAddrString.ToString();
            }
        }

        /// <summary>
        /// The PDU double representation of the source IP address
        /// </summary>
        public override double SourceIPAddressToDouble
        {
            get
            {
                return Convert.ToDouble(buffer[12]) * 1000000000 +
                       Convert.ToDouble(buffer[13]) * 1000000 +
                       Convert.ToDouble(buffer[14]) * 1000 +
                       Convert.ToDouble(buffer[15]);
            }
        }

        /// <summary>
        /// The PDU unsigned integer representation of the source IP address
        /// </summary>
        public override uint SourceIPAddressToUInt
        {
            get
            {
                return (Convert.ToUInt32(buffer[12]) << 24) +
                       (Convert.ToUInt32(buffer[13]) << 16) +
                       (Convert.ToUInt32(buffer[14]) << 8) +
                       Convert.ToUInt32(buffer[15]);
            }
        }

        /// <summary>
        /// The PDU source port
        /// </summary>
        public override int SourcePort
        {
            get
            {

                if (ContainsPorts)
                {
                    return buffer.GetUInt16(OffsetToNextProtocolLayer);
                }
                else
                {
                    return -1;
                }
            }
        }

        /// <summary>
        /// The PDU TOS
        /// </summary>
        public override short TOS
        {
            // Byte 1 of the IPv4 header is the TOS field.
            get { return Convert.ToByte(buffer[1]); }
        }

        /// <summary>
        /// Returns true if the packet was broken up to send
        /// </summary>
        private bool ContainsFragments
        {
            get
            {
                // The mask keeps the 13-bit fragment offset, so only non-first fragments count; a
                // first fragment has offset 0 and still carries the transport header.
                uint IP_MF_FRAG = (uint)(buffer.GetUInt16(6) & 0x1fff);
                return ((IP_MF_FRAG) != 0);
            }
        }

        /// <summary>
        /// Gets the offset of the next protocol data.
        /// </summary>
        private int OffsetToNextProtocolLayer
        {
            get
            {
                // The low nibble of byte 0 is the header length in 32-bit words; a value of 5
                // gives 20 bytes.
                int offsetToTCPorUDP = (this.buffer[0] & 0x0F) * 4;
                return offsetToTCPorUDP;
            }
        }

        /// <summary>
        /// Determines if the packet contains TCP or UDP port numbers.
        /// </summary>
        private bool ContainsPorts
        {
            get
            {
                if (_ContainsPorts.HasValue)
                    return _ContainsPorts.Value;

                _ContainsPorts = false;
                // Requires 8 bytes after the IP header so both port reads stay inside the captured
                // buffer.
                if (!ContainsFragments && (OffsetToNextProtocolLayer <= buffer.Length - 8))
                {
                    if (this.IPProtocolType == PROTOCOL_TCP ||
                        this.IPProtocolType == PROTOCOL_UDP)
                    {
                        _ContainsPorts = true;
                    }
                }
                return _ContainsPorts.Value;
            }
        }

        /// <summary>
        /// Does not have AS numbers
        /// </summary>
        public override int SourceAS
        {
            // The raw IPv4 header carries no AS numbers, so both AS properties are 0.
            get { return 0; }
        }

        /// <summary>
        /// Does not have AS numbers
        /// </summary>
        public override int DestinationAS
        {
            get { return 0; }
        }
    }
}
