/*
 * One aggregated TopXX traffic record for an interface and interval start time, keyed by a boxed
 * aggregation key. Inbound and outbound bytes and packets each have settable Tx and Rx parts,
 * while the In, Out and overall totals are read-only.
 */
using System;

namespace ValteMex.Orion.NetFlow.Interfaces
{
    public interface ITopXXEntity
    {
        long Interval { get; }
        DateTime StartTime { get; set; }
        int InterfaceID { get; set; }
                
        object AggregationKeyWrap { get; }
        
        long TotalInBytes { get; }
        long TotalInTxBytes { get; set; }
        long TotalInRxBytes { get; set; }
        long TotalOutBytes { get; }
        long TotalOutTxBytes { get; set; }
        long TotalOutRxBytes { get; set; }
        long TotalInPackets { get; }
        long TotalInTxPackets { get; set; }
        long TotalInRxPackets { get; set; }
        long TotalOutPackets { get; }
        long TotalOutTxPackets { get; set; }
        long TotalOutRxPackets { get; set; }

        long TotalBytes { get; }
        long TotalPackets { get; }
    }
}
