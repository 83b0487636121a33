/*
 * Aggregates each node's flow rows into TopXX entities keyed as AggregationKeyNames lists, and
 * extracts entities for flushing to TableName. AddData has an overload taking a topCount, and
 * ExtractTopXXEntities has one taking the top count, aging interval and flushing algorithm
 * explicitly.
 */
using System;
using System.Collections.Generic;
using Amib.Threading;
using ValteMex.Orion.NetFlow.AutoFlushing;
using ValteMex.Orion.NetFlow.TopXXProcessing;

namespace ValteMex.Orion.NetFlow.Interfaces
{
    public interface ITopXXEntityCollection : IEnumerable<ITopXXEntity>
    {
        void AddData(int nodeId, IEnumerable<NetFlowDetailRow> data, int topCount);
        void AddData(int nodeId, IEnumerable<NetFlowDetailRow> data);
        IEnumerable<ITopXXEntity> ExtractTopXXEntities(int topToFlush, int aggingMinuteInterval, FlushingAlgorithm flushingAlgorithm);
        IEnumerable<ITopXXEntity> ExtractTopXXEntities();

        object[] ConvertAggregationKeyToDBColumns(object aggregationKey);

        /// <summary>
        /// These four settings are setter-only, so their values cannot be read back through this
        /// interface.
        /// </summary>
        int AggingMinuteInterval { set; }
        int FlushingMinuteInterval { set; }
        int TopToAdd { set; }
        FlushingAlgorithm FlushingAlgorithm { set; }

        string[] AggregationKeyNames { get; }
        string TableName { get; }
        DateTime LatestDbStatsUpdate { get; set; }
        string AggregatorName { get; }
        bool HasAlternatingAggregatingKey { get; }
    }
}
