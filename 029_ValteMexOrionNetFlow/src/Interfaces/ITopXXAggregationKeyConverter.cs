/*
 * Maps a NetFlow detail row to an aggregation key of type T, optionally an alternate key, and
 * turns a key back into database column values; IsFlowAccountable decides which flows are counted.
 */
using ValteMex.Orion.NetFlow.AutoFlushing;

namespace ValteMex.Orion.NetFlow.Interfaces
{
    public interface ITopXXAggregationKeyConverter<T>
    {
        T GetAggregationKey(NetFlowDetailRow flow);
        T GetAlternateAggregationKey(NetFlowDetailRow flow);
        object[] GetDatabaseAggregationKey(object aggregationKey);
        bool IsFlowAccountable(NetFlowDetailRow flow);

        bool HasAlternatingKey { get; }
        string[] AggregationKeyNames { get; }
        string TableName { get; }
        string AggregatorName { get; }
        int TopEntitiesToFlush { get; }        
    }
}
