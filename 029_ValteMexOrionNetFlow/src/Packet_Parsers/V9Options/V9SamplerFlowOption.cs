using System.Globalization;

namespace ValteMex.Orion.NetFlow.Packet_Parsers.V9Options
{
    /// <summary>
    /// A sampler of an exporter as its v9 options data record tells it (RFC 3954 fields 48-50): its id, its
    /// mode (1 deterministic, 2 random) and its interval (1 of N packets is sampled).
    /// </summary>
    internal class V9SamplerFlowOption : IV9FlowOption
    {
        public V9SamplerFlowOption(byte samplerId, byte samplerMode, int samplingInterval)
        {
            SamplerId = samplerId;
            SamplerMode = samplerMode;
            SamplingInterval = samplingInterval;
        }

        public byte SamplerId { get; private set; }
        public byte SamplerMode { get; private set; }
        public int SamplingInterval { get; private set; }

        /// <summary>The sampler id, as flow records name it.</summary>
        public string GetUniqueId()
        {
            return SamplerId.ToString(CultureInfo.InvariantCulture);
        }
    }
}
