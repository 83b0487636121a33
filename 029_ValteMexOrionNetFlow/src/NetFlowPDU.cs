/*
 * Reads one fixed 48-byte flow record from a FlowBuffer on demand, decoding each field from fixed
 * big-endian byte offsets every time a property is read instead of caching values. The flow
 * version given at construction picks the TCP-flags offset and decides whether AS numbers and
 * address masks are read. A positive sampling rate scales the packet and octet counts. The
 * reporting device address is stored as given.
 */
using System;
namespace ValteMex.Orion.NetFlow
{
	internal class NetFlowPDU : IFlowPDU
	{
		private readonly long _reportingIPAddress;
		private readonly int _flowVersion;
		private readonly FlowBuffer buffer;
	    private readonly int samplingRate;

		public NetFlowPDU(FlowBuffer buffer, long reportingIP, int flowVersion, Int16 samplingRate = 0)
		{
			if (null == buffer)
				throw new ArgumentNullException("buffer");

			// Every offset read below, up to 45, relies on this exact length; a shorter or longer
			// record is rejected at once rather than partly read.
			if (buffer.Length != 48)
				throw new ArgumentException("invalid buffer length", "buffer");

			this.buffer = buffer;
			_reportingIPAddress = reportingIP;
			_flowVersion = flowVersion;
		    // The Int16 argument is widened to int; zero or a negative rate leaves packet and
		    // octet counts unscaled, and only positive values multiply them.
		    this.samplingRate = samplingRate;
		}

		public long ReportingIP
		{
			get { return _reportingIPAddress; }
		}

		public UInt32 SourceIPAddressToUInt
		{
			get
			{
				return (Convert.ToUInt32(buffer[0]) << 24)
						+ (Convert.ToUInt32(buffer[1]) << 16)
						+ (Convert.ToUInt32(buffer[2]) << 8 )
						+ (Convert.ToUInt32(buffer[3]));
			}
		}

		public double SourceIPAddressToDouble
		{
			get
			{
				return (Convert.ToDouble(buffer[0]) * 1000000000.0)
						+ (Convert.ToDouble(buffer[1]) * 1000000.0)
						+ (Convert.ToDouble(buffer[2]) * 1000.0)
						+ (Convert.ToDouble(buffer[3]));
			}
		}

		public string SourceIPAddress
		{
			get { return string.Format("{0}.{1}.{2}.{3}", buffer[0], buffer[1], buffer[2], buffer[3]); }
		}

		public UInt32 DestinationIPAddressToUInt
		{
			get
			{
				return (Convert.ToUInt32(buffer[4]) << 24)
						+ (Convert.ToUInt32(buffer[5]) << 16)
						+ (Convert.ToUInt32(buffer[6]) << 8)
						+ (Convert.ToUInt32(buffer[7]));
			}
		}

		public double DestinationIPAddressToDouble
		{
			get
			{
				return (Convert.ToDouble(buffer[4]) * 1000000000.0)
						+ (Convert.ToDouble(buffer[5]) * 1000000.0)
						+ (Convert.ToDouble(buffer[6]) * 1000.0)
						+ (Convert.ToDouble(buffer[7]));
			}
		}

		public string DestinationIPAddress
		{
			get { return string.Format("{0}.{1}.{2}.{3}", buffer[4], buffer[5], buffer[6], buffer[7]); }
		}

		public Int64 NextHopIPAddressToLong
		{
			get
			{
				return (Convert.ToUInt32(buffer[8]) << 24)
						+ (Convert.ToUInt32(buffer[9]) << 16)
						+ (Convert.ToUInt32(buffer[10]) << 8)
						+ (Convert.ToUInt32(buffer[11]));
			}
		}

		public string NextHopIPAddress
		{
			get { return string.Format("{0}.{1}.{2}.{3}", buffer[8], buffer[9], buffer[10], buffer[11]); }
		}

		public int InputIfIndex
		{
			// Two-byte big-endian value, so the index ranges from 0 to 65535.
			get { return (Convert.ToInt32(buffer[12]) << 8) + Convert.ToInt32(buffer[13]); }
		}

		public int OutputIfIndex
		{
			get { return (Convert.ToInt32(buffer[14]) << 8) + Convert.ToInt32(buffer[15]); }
		}

		public Int64 NumberOfPackets
		{
			get
			{
				// The raw counter is a 32-bit unsigned sum; widening to Int64 before multiplying
				// lets a sampled count exceed 2^32, e.g. 1000 packets at rate 100 report 100000.
				Int64 packets = (Convert.ToUInt32(buffer[16]) << 24) + (Convert.ToUInt32(buffer[17]) << 16) + (Convert.ToUInt32(buffer[18]) << 8) + Convert.ToUInt32(buffer[19]);
                if (this.samplingRate > 0)
			        packets *= this.samplingRate;
				return packets;
			}
		}

		public Int64 NumberOfLayer3Octets
		{
			get
			{
                Int64 octets = (Convert.ToUInt32(buffer[20]) << 24) + (Convert.ToUInt32(buffer[21]) << 16) + (Convert.ToUInt32(buffer[22]) << 8) + Convert.ToUInt32(buffer[23]);
                if (this.samplingRate > 0)
			        octets *= this.samplingRate;
                return octets;
			}
		}

		public Int64 SysUpTimeAtFlowStart
		{
			get
			{
				return (Convert.ToUInt32(buffer[24]) << 24) + (Convert.ToUInt32(buffer[25]) << 16) + (Convert.ToUInt32(buffer[26]) << 8) + Convert.ToUInt32(buffer[27]);
			}
		}

		public Int64 SysupTimeAtFlowEnd
		{
			get
			{
				return (Convert.ToUInt32(buffer[28]) << 24) + (Convert.ToUInt32(buffer[29]) << 16) + (Convert.ToUInt32(buffer[30]) << 8) + Convert.ToUInt32(buffer[31]);
			}
		}

		public int SourcePort
		{
			get { return (Convert.ToInt32(buffer[32]) << 8) + Convert.ToInt32(buffer[33]); }
		}

		public int DestinationPort
		{
			get { return (Convert.ToInt32(buffer[34]) << 8) + Convert.ToInt32(buffer[35]); }
		}

		public byte IPProtocolType
		{
			get { return buffer[38]; }
		}

	    public Int16 TOS
        {
	        get { return buffer[39]; }
	    }

		public Byte CumulativeTCPFlags
		{
			// NetFlow v5 has the TCP flags in a different location to NFv1
			get
			{
				// Version 1 keeps the flags at byte 40 and version 5 at byte 37; any other version
				// throws ApplicationException when this is read, not at construction.
				switch (_flowVersion)
				{
					case 1:
						return buffer[40];
					case 5:
						return buffer[37];
					default:
						throw new ApplicationException("Invalid flow type");
				}
			}
		}

		public int SourceAS
		{
			get
			{
				// source AS is only available in Netflow v5
				if (_flowVersion == 5)
					return (Convert.ToInt32(buffer[40]) << 8) + Convert.ToInt32(buffer[41]);

				// Version 1 records carry no AS fields, and their byte 40 holds TCP flags instead,
				// so any version other than 5 reports 0 here and for the masks below.
				return 0;
			}
		}

		public int DestinationAS
		{
			get
			{
				// destination AS is only available in Netflow v5
				if (_flowVersion == 5)
					return (Convert.ToInt32(buffer[42]) << 8) + Convert.ToInt32(buffer[43]);

				return 0;
			}
		}

		public byte SourceAddressMask
		{
			get 
			{
				// source IP mask is only available in Netflow v5
				if (_flowVersion == 5)
					return buffer[44];

				return 0;
			}
		}

		public byte DestinationAddressMask
		{
			get
			{
				// destination IP mask is only available in Netflow v5
				if (_flowVersion == 5)
					return buffer[45];

				return 0;
			}
		}

	}
}
