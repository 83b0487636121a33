namespace ValteMex.Orion.NetFlow
{
    internal partial class SFlowPacketFactory
    {
        /// <summary>
        /// The sFlow datagram versions a factory can be built for; the value is the version word.
        /// </summary>
        public enum DatagramVersion
        {
            Version2 = 2,
            Version4 = 4,
            Version5 = 5
        }

        public SFlowPacketFactory(DatagramVersion version)
            : this((int)version)
        {
        }
    }
}
