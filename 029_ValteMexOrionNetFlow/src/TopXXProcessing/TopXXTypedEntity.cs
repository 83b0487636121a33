using System;
using ValteMex.Orion.NetFlow.Interfaces;

namespace ValteMex.Orion.NetFlow.TopXXProcessing
{
    /// <summary>
    /// Traffic of one aggregation key (an application, an endpoint, a conversation) on one interface in one
    /// interval. The derived classes keep the counters.
    /// </summary>
    public abstract class TopXXTypedEntity<T> : ITopXXEntity where T : struct
    {
        public T AggregationKey { get; set; }
        public DateTime StartTime { get; set; }
        public int InterfaceID { get; set; }

        /// <summary>The 15-minute interval of StartTime.</summary>
        public long Interval
        {
            get { return NetFlow.Interval.FromDateTime(StartTime); }
        }

        public object AggregationKeyWrap
        {
            get { return AggregationKey; }
        }

        public abstract long TotalInBytes { get; }
        public abstract long TotalInTxBytes { get; set; }
        public abstract long TotalInRxBytes { get; set; }
        public abstract long TotalOutBytes { get; }
        public abstract long TotalOutTxBytes { get; set; }
        public abstract long TotalOutRxBytes { get; set; }
        public abstract long TotalInPackets { get; }
        public abstract long TotalInTxPackets { get; set; }
        public abstract long TotalInRxPackets { get; set; }
        public abstract long TotalOutPackets { get; }
        public abstract long TotalOutTxPackets { get; set; }
        public abstract long TotalOutRxPackets { get; set; }
        public abstract long TotalBytes { get; }
        public abstract long TotalPackets { get; }
    }
}
