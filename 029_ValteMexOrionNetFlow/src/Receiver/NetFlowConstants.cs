namespace ValteMex.Orion.NetFlow.Receiver
{
    /// <summary>
    /// Version numbers in the first two bytes of a flow export datagram.
    /// </summary>
    public static class NetFlowConstants
    {
        public const ushort NETFLOW_VERSION_1 = 1;
        public const ushort NETFLOW_VERSION_5 = 5;
        public const ushort NETFLOW_VERSION_9 = 9;
        /// <summary>IPFIX (RFC 7011) export version.</summary>
        public const ushort IPFIX_VERSION = 10;
    }
}
