namespace ValteMex.Netflow.Common
{
    /// <summary>
    /// Layout of a NetFlow v5 export datagram: a 24-byte header, then up to 30 flow records of 48 bytes.
    /// </summary>
    public static class NetFlowPacketHeaderSpec_v5
    {
        public const int HeaderLength = 24;
        public const int RecordLength = 48;
        public const int MaxRecords = 30;
    }
}
