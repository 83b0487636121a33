/*
 * Read-only TopXX settings: flushing and aggregation minutes, top count to add, flushing
 * algorithm, bucket aging seconds, thread count.
 */
using ValteMex.Orion.NetFlow.TopXXProcessing;

namespace ValteMex.Orion.NetFlow.Interfaces
{
    public interface ITopXXSettings
    {
        int FlushingIntervalInMinutes { get; }
        int AggregationIntervalInMinutes { get; }
        int TopCountOfEntitiesToAdd { get; }

        FlushingAlgorithm FlushingAlgorithm { get; }
        int TopTalkersBucketAggingInSeconds { get; }
        int CalculatingThreadsCount { get;  }
    }
}
