/*
 * Picks the concrete raw-header PDU for an sFlow sampled header from the protocol code at its
 * start, and wraps the header bytes in a new buffer for it.
 */
namespace ValteMex.Orion.NetFlow
{
    internal abstract class SFlowRawHeaderPDU : SFlowPDU
    {
        public SFlowRawHeaderPDU(FlowBuffer headerBuffer, long reportingIPAddress, long sampleRate, int inputInterface, int outputInterface, long sysUpTime)
            : base(headerBuffer, reportingIPAddress, sampleRate, inputInterface, outputInterface, sysUpTime) { }

        internal static SFlowRawHeaderPDU CreateHeader(FlowBuffer buffer, long ReportingIPAddress, long SampleRate, int InputInterface, int OutputInterface, long sysUpTime)
        {
            SFLHeader_protocol protocol = (SFLHeader_protocol)buffer.GetInt(0);

            if (protocol == SFLHeader_protocol.SFLHEADER_ETHERNET_ISO8023)
            {
                // Header bytes begin at byte 16. For Ethernet, the length read at byte 12 bounds
                // the slice; the IPv4 branch takes everything after byte 16 instead.
                int headerLen = buffer.GetInt(12);
                FlowBuffer ethernetBuffer = new FlowBuffer(buffer, 16, headerLen);
                return SFlowRawHeaderEthernetPDU.CreateHeaderEthernet(ethernetBuffer, ReportingIPAddress, SampleRate, InputInterface, OutputInterface, sysUpTime);
            }

            if (protocol == SFLHeader_protocol.SFLHEADER_IPv4)
            {
                FlowBuffer ipv4Buffer = new FlowBuffer(buffer, 16, buffer.Length - 16);
                return new SFlowRawHeaderIPv4PDU(ipv4Buffer, ReportingIPAddress, SampleRate, InputInterface, OutputInterface, sysUpTime);
            }

            // Any protocol other than Ethernet or IPv4 yields null, so callers must check the
            // result.
            return null;
        }
    }
}
