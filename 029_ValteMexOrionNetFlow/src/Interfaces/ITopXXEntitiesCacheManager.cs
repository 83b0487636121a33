/*
 * Feeds each node's flow rows to registered TopXX aggregator collections and sets their flushing
 * and aggregation intervals in minutes; register and unregister return a bool, and ShutDown takes
 * an optional timeout.
 */
using System;
using System.Collections.Generic;
using ValteMex.Orion.NetFlow.AutoFlushing;

namespace ValteMex.Orion.NetFlow.Interfaces
{
    public interface ITopXXEntitiesCacheManager
    {
        void AddData(int nodeId, IEnumerable<NetFlowDetailRow> data);        
        bool RegisterAggregator(ITopXXEntityCollection aggregatorCollection);
        bool UnRegisterAggregator(ITopXXEntityCollection aggregatorCollection);
        void ShutDown();
        void ShutDown(TimeSpan timeout);

        int FlushingMinuteInterval { set; }
        int AggingMinuteInterval { set; }
    }
}
