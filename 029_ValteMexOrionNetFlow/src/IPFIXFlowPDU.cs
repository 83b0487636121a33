/*
 * Exposes one IPFIX flow record as an IFlowPDU without parsing it up front. Each flow property
 * asks the template to find an element ID inside this record's buffer and casts the value it
 * returns, so every read repeats the lookup. The reporting address comes from the enclosing
 * packet, not from the record. IPv4 fields can also be turned into text or a double by first
 * reversing their bytes.
 */
using System;
using System.Text;

namespace ValteMex.Orion.NetFlow
{
    using System.Net;

    class IPFIXFlowPDU : IFlowPDU
    {
        /// <summary>
        /// Only ReportingIP uses the packet; all other values come from the buffer through the
        /// template.
        /// </summary>
        private readonly IPFIXFlowPacket _packet;
        private readonly IPFIXTemplate _template;
        /// <summary>
        /// Holds the bytes of this one record; the template knows where each element lies within
        /// it.
        /// </summary>
        private readonly FlowBuffer _buffer;

        /// <summary>
        /// All three arguments are required and stored as given, so a template that does not match
        /// the buffer only fails when a property is read.
        /// </summary>
        public IPFIXFlowPDU(FlowBuffer buffer, IPFIXTemplate template, IPFIXFlowPacket packet)
        {
            if (buffer == null)
            {
                throw new ArgumentNullException("buffer");
            }

            if (template == null)
            {
                throw new ArgumentNullException("template");
            }

            if (packet == null)
            {
                throw new ArgumentNullException("packet");
            }

            _buffer = buffer;
            _packet = packet;
            _template = template;
        }

        #region IFlowPDU Members

        public string DestinationIPAddress
        {
            get
            {
                // The raw value is read as a 32-bit integer and handed to ConvertIPAddrToString
                // for byte reordering.
                return ConvertIPAddrToString((UInt32)_template.GetField(_buffer, IPFIXElementID.DestAddress));
            }
        }

        public double DestinationIPAddressToDouble
        {
            // Uses the same source field as DestinationIPAddress, but returns the packed numeric
            // form built by ConvertIPAddrToDouble.
            get { return ConvertIPAddrToDouble((UInt32)_template.GetField(_buffer, IPFIXElementID.DestAddress)); }
        }

        public uint DestinationIPAddressToUInt
        {
            get { return (UInt32)_template.GetField(_buffer, IPFIXElementID.DestAddress); }
        }

        public int DestinationPort
        {
            get { return (int)_template.GetField(_buffer, IPFIXElementID.DestPort); }
        }

        public int InputIfIndex
        {
            get { return (int)_template.GetField(_buffer, IPFIXElementID.InterfaceRx); }
        }

        public byte IPProtocolType
        {
            get { return (byte)_template.GetField(_buffer, IPFIXElementID.Protocol); }
        }

        public long NumberOfLayer3Octets
        {
            get { return (long)_template.GetField(_buffer, IPFIXElementID.Bytes); }
        }

        public long NumberOfPackets
        {
            get { return (long)_template.GetField(_buffer, IPFIXElementID.Packets); }
        }

        public int OutputIfIndex
        {
            get { return (int)_template.GetField(_buffer, IPFIXElementID.InterfaceTx); }
        }

        public long ReportingIP
        {
            get
            {
                return _packet.ReportingIP;
            }
        }

        public string SourceIPAddress
        {
            get
            {
                return ConvertIPAddrToString((UInt32)_template.GetField(_buffer, IPFIXElementID.SourceAddress));
            }
        }

        public double SourceIPAddressToDouble
        {
            get { return ConvertIPAddrToDouble((UInt32)_template.GetField(_buffer, IPFIXElementID.SourceAddress)); }
        }

        public uint SourceIPAddressToUInt
        {
            get { return (UInt32)_template.GetField(_buffer, IPFIXElementID.SourceAddress); }
        }

        public int SourcePort
        {
            get { return (int)_template.GetField(_buffer, IPFIXElementID.SourcePort); }
        }

        public short TOS
        {
            get { return (short)_template.GetField(_buffer, IPFIXElementID.ToS); }
        }

        public int SourceAS
        {
            get { return (int)_template.GetField(_buffer, IPFIXElementID.SourceAS); }
        }

        public int DestinationAS
        {
            get { return (int)_template.GetField(_buffer, IPFIXElementID.DestAS); }
        }

        #endregion

        public override string ToString()
        {
            if (_template != null)
            {
                StringBuilder result = new StringBuilder();

                foreach (IPFIXElementID id in Enum.GetValues(typeof(IPFIXElementID)))
                {
                    // Lists every IPFIXElementID value as its numeric ID with the value read from
                    // the buffer, one per line, whether or not the record carries that element.
                    result.AppendFormat("ID: {0}, Value:{1}\n", (ushort)id, _template.GetField(_buffer, id));
                }

                return result.ToString();
            }
            else
            {
                return base.ToString();
            }
        }

        private static string ConvertIPAddrToString(uint addr)
        {
            IPAddress result = new IPAddress(GetReversedBytes(addr));

            return result.ToString();
        }

        private static double ConvertIPAddrToDouble(uint addr)
        {
            byte[] bytes = GetReversedBytes(addr);

            double digit0 = Convert.ToDouble(bytes[0]) * 1000000000;
            double digit1 = Convert.ToDouble(bytes[1]) * 1000000;
            double digit2 = Convert.ToDouble(bytes[2]) * 1000;
            double digit3 = Convert.ToDouble(bytes[3]);

            return digit0 + digit1 + digit2 + digit3;
        }

        private static long ConvertIPAddrToLong(uint addr)
        {
            return BitConverter.ToUInt32(GetReversedBytes(addr), 0);
        }

        /// <summary>
        /// BitConverter.GetBytes uses the machine's byte order, so the reversal gives
        /// most-significant-first order only on little-endian hosts.
        /// </summary>
        private static byte[] GetReversedBytes(uint bytes)
        {
            byte[] result = BitConverter.GetBytes(bytes);
            Array.Reverse(result);
            return result;
        }

    }
}
