/*
 * Builds a sampler option from a version 9 options record only when the sampler ID, mode and
 * interval are all present. Otherwise it returns null, which callers must handle.
 */
using ValteMex.Orion.NetFlow.Packet_Parsers.V9Options;

namespace ValteMex.Orion.NetFlow.Packet_Parsers
{
    internal static class V9FlowOptionsFactory
    {
        internal static IV9FlowOption CreateOption(V9FlowOptionsPDU pdu)
        {
            if (pdu.SamplerId != null && pdu.SamplerMode != null && pdu.SamplingInterval != null)
            {
                return new V9SamplerFlowOption((byte)pdu.SamplerId, pdu.SamplerMode.Value, pdu.SamplingInterval.Value);    
            }

            return null;
        }
    }
}
