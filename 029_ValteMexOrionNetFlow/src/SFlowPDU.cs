/*
 * Models sFlow flow samples as IFlowPDU records. The abstract base holds values from the sample
 * header (reporting IP, sampling rate, input and output interfaces), and Create picks a concrete
 * parser by record type. SFlowIPv4PDU reads each field from a fixed 32-byte buffer as a big-endian
 * 32-bit word at a fixed offset. It scales the sampled packet length by the sampling rate to
 * estimate total octets.
 */
using System;

namespace ValteMex.Orion.NetFlow
{
	internal abstract class SFlowPDU :
		IFlowPDU
	{
		/// <summary>
		/// Raw record bytes; subclasses read their fields by offset.
		/// </summary>
		protected FlowBuffer buffer;
		protected long reportingIPAddress;
		protected long sampleRate;
		protected int inputInterface;
		protected int outputInterface;
		private long sysUpTime;

		protected SFlowPDU(FlowBuffer buffer, long reportingIPAddress, long sampleRate, int inputInterface, int outputInterface, long sysUpTime) {
			this.buffer = buffer;
			this.reportingIPAddress = reportingIPAddress;
			this.sampleRate = sampleRate;
			this.inputInterface = inputInterface;
			this.outputInterface = outputInterface;
			this.sysUpTime = sysUpTime;
		}

		internal static SFlowPDU Create(
			FlowBuffer buffer,
			long ReportingIPAddress,
			long SampleRate,
		    int InputInterface,
		    int OutputInterface,
		    long sysUpTime,
		    FlowRecordType RecordType
		) {
            if (buffer == null)
                throw new ArgumentNullException("buffer");		    

		    // Only header and IPv4 records get a parser; every other record type yields null, so
		    // callers must check the result.
		    switch (RecordType)
            {
            case FlowRecordType.SFLFLOW_HEADER:
                    return SFlowRawHeaderPDU.CreateHeader(buffer, ReportingIPAddress, SampleRate, InputInterface, OutputInterface, sysUpTime);
			case FlowRecordType.SFLFLOW_IPV4:
			    return new SFlowIPv4PDU(buffer, ReportingIPAddress, SampleRate, InputInterface, OutputInterface, sysUpTime);
			default:
				return null;
            }
		}

		public virtual int InputIfIndex {
			get { return inputInterface; }
		}
		/// <summary>
		/// The sampling rate is reported as the packet count, so one sampled packet stands for
		/// sampleRate packets.
		/// </summary>
		public virtual long NumberOfPackets {
			get { return sampleRate; }
		}
		public virtual int OutputIfIndex {
			get { return outputInterface; }
		}
		public virtual long ReportingIP {
			get { return reportingIPAddress; }
		}
		public abstract string DestinationIPAddress {
			get;
		}
		public abstract double DestinationIPAddressToDouble {
			get;
		}
		public abstract uint DestinationIPAddressToUInt {
			get;
		}
		public abstract int DestinationPort {
			get;
		}
		public abstract byte IPProtocolType {
			get;
		}
		public abstract long NumberOfLayer3Octets {
			get;
		}
		public abstract string SourceIPAddress {
			get;
		}
		public abstract double SourceIPAddressToDouble {
			get;
		}
		public abstract uint SourceIPAddressToUInt {
			get;
		}
		public abstract int SourcePort {
			get;
		}
		public abstract short TOS {
			get;
		}
		public abstract int SourceAS { get; }
		public abstract int DestinationAS { get; }
	}

	internal sealed class SFlowIPv4PDU :
		SFlowPDU
	{
        public SFlowIPv4PDU(
			FlowBuffer buffer,
			long reportingIPAddress,
			long sampleRate,
			int inputInterface,
			int outputInterface,
			long sysUpTime
		) : base (buffer, reportingIPAddress, sampleRate, inputInterface, outputInterface, sysUpTime) {
			if(buffer == null)
				throw new ArgumentNullException("buffer");
			// Layout read below: bytes 0-3 length, 4-7 protocol, 8-11 source IP, 12-15 destination
			// IP, 16-19 source port, 20-23 destination port, and 28-31 TOS.
			if(buffer.Length != 32)
				throw new ArgumentException("invalid buffer length", "buffer");
		}

		public override string DestinationIPAddress {
			get { return String.Format("{0}.{1}.{2}.{3}", buffer[12], buffer[13], buffer[14], buffer[15]); }
		}
		public override double DestinationIPAddressToDouble {
			get {
                return Convert.ToDouble(buffer[12]) * 1000000000 +
                       Convert.ToDouble(buffer[13]) * 1000000 +
                       Convert.ToDouble(buffer[14]) * 1000 +
                       Convert.ToDouble(buffer[15]);
			}
		}
		public override uint DestinationIPAddressToUInt {
			get {
				return 
                    ((Convert.ToUInt32(buffer[12]) << 24) & 0xFF000000) +
                    ((Convert.ToUInt32(buffer[13]) << 16) & 0x00FF0000) +
                    ((Convert.ToUInt32(buffer[14]) << 8) & 0x0000FF00) +
                    (Convert.ToUInt32(buffer[15]) & 0x000000FF);
			}
		}
		public override int DestinationPort {
			get {
				// The port is the whole 32-bit word at bytes 20-23; for example, bytes 0, 0, 0x01,
				// 0xBB give 443.
				return 
                    ((Convert.ToInt32(buffer[20]) << 24) & unchecked((int)0xFF000000)) +
                    ((Convert.ToInt32(buffer[21]) << 16) & unchecked((int)0x00FF0000)) +
                    ((Convert.ToInt32(buffer[22]) << 8) & unchecked((int)0x0000FF00)) +
                    (Convert.ToInt32(buffer[23]) & unchecked((int)0x000000FF));
			}
		}
		public override byte IPProtocolType {
			get {
				// Builds the 32-bit word at bytes 4-7, and the unchecked byte cast then keeps only
				// its low byte, buffer[7].
				return 
                    unchecked((byte)(
                        ((Convert.ToInt32(buffer[4]) << 24) & unchecked((int)0xFF000000)) +
                        ((Convert.ToInt32(buffer[5]) << 16) & unchecked((int)0x00FF0000)) +
                        ((Convert.ToInt32(buffer[6]) << 8) & unchecked((int)0x0000FF00)) +
                        (Convert.ToInt32(buffer[7]) & unchecked((int)0x000000FF))
                        ));
			}
		}
		public override long NumberOfLayer3Octets {
			get {
				// The uint length is widened to long before the multiply, so the product cannot
				// overflow 32 bits. A length of 1500 at sampling rate 100 gives 150000 octets.
				return 
                    (
                        ((Convert.ToUInt32(buffer[0]) << 24) & 0xFF000000u) +
                        ((Convert.ToUInt32(buffer[1]) << 16) & 0x00FF0000u) +
                        ((Convert.ToUInt32(buffer[2]) << 8) & 0x0000FF00u) +
                        (Convert.ToUInt32(buffer[3]) & 0x000000FFu)
                    ) * sampleRate;
			}
		}
		public override string SourceIPAddress {
			get { return String.Format("{0}.{1}.{2}.{3}", buffer[8], buffer[9], buffer[10], buffer[11]); }
		}
		public override double SourceIPAddressToDouble {
            get
            {
                return Convert.ToDouble(buffer[8]) * 1000000000 +
                       Convert.ToDouble(buffer[9]) * 1000000 +
                       Convert.ToDouble(buffer[10]) * 1000 +
                       Convert.ToDouble(buffer[11]);
            }
		}
		public override uint SourceIPAddressToUInt {
            get
            {
                return
                    ((Convert.ToUInt32(buffer[8]) << 24) & 0xFF000000) +
                    ((Convert.ToUInt32(buffer[9]) << 16) & 0x00FF0000) +
                    ((Convert.ToUInt32(buffer[10]) << 8) & 0x0000FF00) +
                    (Convert.ToUInt32(buffer[11]) & 0x000000FF);
            }
		}
		public override int SourcePort {
			get {
				return 
                    ((Convert.ToInt32(buffer[16]) << 24) & unchecked((int)0xFF000000)) +
                    ((Convert.ToInt32(buffer[17]) << 16) & unchecked((int)0x00FF0000)) +
                    ((Convert.ToInt32(buffer[18]) << 8) & unchecked((int)0x0000FF00)) +
                    (Convert.ToInt32(buffer[19]) & unchecked((int)0x000000FF));
			}
		}
		public override short TOS {
			get {
				// The byte cast keeps only buffer[31], which is then widened to short, so TOS is
				// always 0-255.
				return unchecked((byte)((
                    ((Convert.ToInt32(buffer[28]) << 24) & unchecked((int)0xFF000000)) +
                    ((Convert.ToInt32(buffer[29]) << 16) & unchecked((int)0x00FF0000)) +
                    ((Convert.ToInt32(buffer[30]) << 8) & unchecked((int)0x0000FF00)) +
                    (Convert.ToInt32(buffer[31]) & unchecked((int)0x000000FF))
                    )));
			}
		}

        /// <summary>
        /// These IPv4 records carry no AS numbers, so both properties report 0.
        /// </summary>
        public override int SourceAS { get { return 0; } }
        public override int DestinationAS { get { return 0; } }
    }
}
