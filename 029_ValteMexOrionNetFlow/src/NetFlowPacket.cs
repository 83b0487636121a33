namespace ValteMex.Orion.NetFlow
{
	using System;
	using System.Collections.Generic;
	using System.Collections;
    using System.Net;
    using ValteMex.Netflow.Common;

	/// <summary>
	/// Class describing one packet of NetFlow data
	/// </summary>
	internal sealed class NetFlowPacket : IFlowPacket
	{
        /// <summary>
        /// Each flow record starts at header size plus index times record size, so version 5 record
        /// 2 starts at 24 + 2 * 48 = 120.
        /// </summary>
        private const int Version1HeaderSize = 16;  // Size of the header for a version 1 packet
        private const int Version1PDUSize = 48;     // Size of each flow record in version 1
        private const int Version5HeaderSize = 24;  // Size of the header for a version 5 packet
        private const int Version5PDUSize = 48;     // Size of each flow record in version 5

		#region Fields

        private int _packetSize;
        private short _version;
        private short _recordCount;
        private long _reportingIPAsLong;
        private long _sysUptime;
        private string _reportingIPAsString;     /// The object which sent the packet.  stored as text
        private DateTime _timeStamp;             /// The timestamp when the packet was received

        private ArrayFragment<byte> _rawPacket;

		#endregion Fields

		#region Constructors

        /// <summary>
        /// Netflow packet constructor
        /// </summary>
        /// <param name="rawPacket">The raw packet data as a byte array</param>
        /// <param name="bufferLength">The number of bytes which make up this packet</param>
        /// <param name="reportingIPAddress">The IP address from which this packet was received</param>
        /// <param name="timeStamp">The Time at which the packet was received</param>
		public NetFlowPacket(ArrayFragment<byte> rawPacket, int bufferLength, IPAddress reportingIPAddress, DateTime timeStamp) {

            // Check for valid header length
            if (bufferLength < Version1HeaderSize)
                throw new ArgumentException("Invalid NetFlow packet size", "rawPacket");

            // This check runs after the size check, so a short packet with a null address throws
            // ArgumentException rather than ArgumentNullException.
            if (reportingIPAddress == null) 
                throw new ArgumentNullException("reportingIPAddress");

            // Header fields are read big-endian from the fragment. Version is bytes 0-1, record
            // count bytes 2-3 and uptime bytes 4-7, so bytes 00 05 give version 5.
            _rawPacket = rawPacket;
            // The record-count limits below cap the packet size the record offsets can reach: 16 +
            // 24 * 48 = 1168 bytes for version 1 and 24 + 30 * 48 = 1464 bytes for version 5.
            _packetSize = bufferLength;
            _timeStamp = timeStamp;

            // Get version of NetFlow being used
            _version = Convert.ToInt16((Convert.ToInt16(_rawPacket[0]) << 8) + Convert.ToInt16(_rawPacket[1]));

            // Validate version
            if (_version != 1 && _version != 5)
                throw new ArgumentException(string.Format("Unsupported NetFlow packet version ({0})", _version), "RawPacket");

            // Get number of records
            _recordCount = Convert.ToInt16((_rawPacket[2] << 8) + _rawPacket[3]);

            // Validate record count (1-24 for version 1, 1-30 for version 5)
            if (_recordCount < 1 || (_version == 1 && _recordCount > 24) || (_version == 5 && _recordCount > 30))
                throw new ArgumentException(string.Format("Invalid number of NetFlow flow records ({0}) for version {1} packet", _recordCount, _version), "RawPacket");

            // Check that the received data holds the header and every flow record it claims
            if (bufferLength < (_version == 1 ? Version1HeaderSize + _recordCount * Version1PDUSize : Version5HeaderSize + _recordCount * Version5PDUSize))
                throw new ArgumentException("Invalid NetFlow packet size", "rawPacket");

            // Get the IP address of the device reporting
            _reportingIPAsString = reportingIPAddress.ToString();
            // Uptime is assembled from four unsigned bytes into a long, so values up to 4294967295
            // keep their sign.
            _reportingIPAsLong = ValteMex.Netflow.Common.IPAddressConvertor.IPAddressToLong(reportingIPAddress);
            
            // Get router system up time
            _sysUptime = (Convert.ToUInt32(_rawPacket[4]) << 24) + (Convert.ToUInt32(_rawPacket[5]) << 16) + (Convert.ToUInt32(_rawPacket[6]) << 8) + Convert.ToUInt32(_rawPacket[7]);
		}


		#endregion Constructors

		#region Properties

        public int PacketSize
        {
            get
            {
                return _packetSize;
            }
        }
        /// <summary>
        /// IP of the Reporting System
        /// </summary>
        public string ReportingIPAsString
        {
            get
            {
                return _reportingIPAsString;
            }
        }

        /// <summary>
        /// IP of the Reporting System
        /// </summary>
        public long ReportingIP
        {
            get
            {
                return _reportingIPAsLong;
            }
        }
        /// <summary>
        /// Flow record version being used (1 or 5)
        /// </summary>
        public int Version
        {
            get
            {
                return _version;
            }
        }

        public NetFlowType FlowType
        {
            get
            {
                return NetFlowType.NetFlow;
            }
        }

        /// <summary>
        /// Number of flow records in this packet
        /// </summary>
        public int PDURecordCount
        {
            get
            {
                return _recordCount;
            }
        }

        /// <summary>
        /// Flow sequence number
        /// </summary>
        public long FlowSequence
        {
            get
            {
                // The version 1 header ends at byte 16, where its first record begins, so only
                // version 5 has a sequence number at bytes 16-19.
                if (_version == 5)
                {
                    return ((Convert.ToUInt32(_rawPacket[16]) << 24) + (Convert.ToUInt32(_rawPacket[17]) << 16) + (Convert.ToUInt32(_rawPacket[18]) << 8) + _rawPacket[19]);
                }
                else
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// Router system up time
        /// </summary>
        public long SysUpTime
        {
            get
            {
                return _sysUptime;
            }
        }

        /// <summary>
        /// timestamp when the packet was received
        /// </summary>
        public DateTime PacketTimeStamp
        {
            get
            {
                return _timeStamp;
            }
        }
        
        /// <summary>
        /// Type of Flow-switching engine (0-RP, 1 - VIP/linecard,..)
        /// </summary>
        public byte EngineType
        {
            get
            {
                // Byte 20 lies in the version 5 header only; version 1 reports 0.
                if (_version == 5)
                {
                    return _rawPacket[20];
                }
                else
                {
                    return 0;
                }            
            }
        }

        /// <summary>
        /// Slot number of the Flow-switching engine
        /// </summary>
        public byte EngineSlotNumber
        {
            get
            {
                // Byte 21 lies in the version 5 header only; version 1 reports 0.
                if (_version == 5)
                {
                    return _rawPacket[21];
                }
                else
                {
                    return 0;
                }
            }
        }

        public short SamplingMode
        {
            get
            {
                // First two bits of the next 2 octets describe Sampling mode
                if (_version == 5)
                {
                    // The top two bits of byte 22 give 0-3. For example, 0x40 >> 6 = 1.
                    return (short)(Convert.ToInt16(_rawPacket[22]) >> 6);
                }
                else
                {
                    return 0;
                }
            }
        }


        public short SamplingRate
        {
            get
            {
                int samplingMode = this.SamplingMode;
                // The rate is read only for modes 1 and 2. Any other mode, and every version 1
                // packet, gives 0.
                if (_version == 5 && (samplingMode == 1 || samplingMode == 2))
                {
                    // last 14 bits of the next 2 octets describe Rate

                    int upperNibble = Convert.ToInt16(_rawPacket[22]);
                    int lowerNibble = Convert.ToInt16(_rawPacket[23]);

                    // The low 6 bits of byte 22 and all of byte 23 make a 14-bit value of at most
                    // 16383, which fits in a short. For example, bytes 0x41 0x10 give (1 << 8) +
                    // 16 = 272.
                    return (short)(((upperNibble & 0x3f) << 8) + lowerNibble);
                }
                else
                {
                    return 0;
                }
            }
        }

		#endregion Properties
        #region Methods

        /// <summary>
        /// Implementation of IEnumerator interface
        /// </summary>
        /// <returns>An IEnumerator representation of this class</returns>
        public IEnumerator<IFlowPDU> GetEnumerator()
        {
            // Each pass builds new record objects through GetPDU; nothing is cached between
            // enumerations.
            for (int i = 0; i < this.PDURecordCount; i++)
            {
                yield return this.GetPDU(i);
            }
        }


        /// <summary>
        /// Implementation of IEnumerator interface
        /// </summary>
        /// <returns>An IEnumerator representation of this class</returns>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        /// <summary>
        /// Get a particular PDU (i.e. one flow definition) from this packet
        /// </summary>
        /// <param name="pduNumber">The index of the PDU to retrieve (Zero based)</param>
        /// <returns>A NetFlowPDU object</returns>
        public IFlowPDU GetPDU(int pduNumber)
        {
            // Valid indexes are 0 to record count - 1, and the count is at least 1 after
            // construction.
            if (pduNumber < 0 || pduNumber >= _recordCount)
                throw new ArgumentOutOfRangeException("pduNumber", pduNumber, "");

            switch (_version)
            {
                case 1:
                    // Version 1 record 3 starts at 16 + 3 * 48 = 160. SamplingRate is always 0
                    // here because its getter requires version 5.
                    return new NetFlowPDU(new FlowBuffer(_rawPacket, Version1HeaderSize + (pduNumber * Version1PDUSize), Version1PDUSize), _reportingIPAsLong, 1, SamplingRate);
                case 5:
                    // Version 5 record 0 starts right after the 24-byte header.
                    return new NetFlowPDU(new FlowBuffer(_rawPacket, Version5HeaderSize + (pduNumber * Version5PDUSize), Version5PDUSize), _reportingIPAsLong, 5, SamplingRate);
                default:
                    // Only reached if the version is neither 1 nor 5, which the constructor
                    // rejects.
                    throw new ArgumentOutOfRangeException("Version", "Uknown netflow version.");
            }

        }

        #endregion Methods
	}
}
