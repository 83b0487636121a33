
/*
 * Holds traffic counters for an entity whose in and out traffic is split into Tx and Rx parts.
 * Only the eight Tx/Rx counters are stored, and every in, out and grand total is computed on read.
 * For example, InTx 100, InRx 50, OutTx 20 and OutRx 30 bytes give TotalInBytes 150, TotalOutBytes
 * 50 and TotalBytes 200. Packet totals follow the same pattern.
 */
namespace ValteMex.Orion.NetFlow.TopXXProcessing
{
    public class TopXXBydirectionalEntity<T> : TopXXTypedEntity<T> where T : struct
    {
        public override long TotalInBytes { get { return TotalInTxBytes + TotalInRxBytes; } }
        public override long TotalInTxBytes { get; set; }
        public override long TotalInRxBytes { get; set; }

        public override long TotalOutBytes { get { return TotalOutTxBytes + TotalOutRxBytes; } }
        public override long TotalOutTxBytes { get; set; }
        public override long TotalOutRxBytes { get; set; }

        public override long TotalInPackets { get { return TotalInTxPackets + TotalInRxPackets; } }
        public override long TotalInTxPackets { get; set; }
        public override long TotalInRxPackets { get; set; }

        public override long TotalOutPackets { get { return TotalOutTxPackets + TotalOutRxPackets; } }
        public override long TotalOutTxPackets { get; set; }
        public override long TotalOutRxPackets { get; set; }

        public override long TotalBytes { get { return TotalInTxBytes + TotalInRxBytes + TotalOutTxBytes + TotalOutRxBytes; } }
        public override long TotalPackets { get { return TotalInTxPackets + TotalInRxPackets + TotalOutTxPackets + TotalOutRxPackets; } }
    }
}
