namespace ValteMex.Orion.NetFlow
{
    internal partial class SFlowRawHeaderIPv4PDU
    {
        /// <summary>IP protocol numbers (IANA) of the transports whose ports the header carries.</summary>
        private const byte PROTOCOL_TCP = 6;
        private const byte PROTOCOL_UDP = 17;
    }
}
