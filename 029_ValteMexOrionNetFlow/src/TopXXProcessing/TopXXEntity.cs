namespace ValteMex.Orion.NetFlow.TopXXProcessing
{
    /// <summary>
    /// An entity of a key with no alternate: its traffic is counted in the Tx counters only, so the In and
    /// Out totals are those.
    /// </summary>
    public class TopXXEntity<T> : TopXXTypedEntity<T> where T : struct
    {
        public override long TotalInBytes { get { return TotalInTxBytes; } }
        public override long TotalInTxBytes { get; set; }
        public override long TotalInRxBytes { get; set; }

        public override long TotalOutBytes { get { return TotalOutTxBytes; } }
        public override long TotalOutTxBytes { get; set; }
        public override long TotalOutRxBytes { get; set; }

        public override long TotalInPackets { get { return TotalInTxPackets; } }
        public override long TotalInTxPackets { get; set; }
        public override long TotalInRxPackets { get; set; }

        public override long TotalOutPackets { get { return TotalOutTxPackets; } }
        public override long TotalOutTxPackets { get; set; }
        public override long TotalOutRxPackets { get; set; }

        public override long TotalBytes { get { return TotalInBytes + TotalOutBytes; } }
        public override long TotalPackets { get { return TotalInPackets + TotalOutPackets; } }
    }
}
