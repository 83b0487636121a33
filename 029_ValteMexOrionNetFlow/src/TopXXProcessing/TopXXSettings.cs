/*
 * Supplies TopXX aggregation settings through ITopXXSettings. Each getter reads Settings or
 * ReceiverApp on every call rather than caching the value. CalculatingThreadsCount is the one
 * value fixed in code, at 3.
 */
using ValteMex.Orion.NetFlow.Interfaces;

namespace ValteMex.Orion.NetFlow.TopXXProcessing
{
    public class TopXXSettings : ITopXXSettings
    {
        #region ITopXXSettings Members

        public int FlushingIntervalInMinutes { get { return Settings.TopXXAggregationFlushingInterval; } }
        public int AggregationIntervalInMinutes { get { return Settings.TopXXAggregationAggregationInterval; } }
        public int TopCountOfEntitiesToAdd { get { return Settings.TopXXAggregationTopToAdd; } }
        public FlushingAlgorithm FlushingAlgorithm { get { return Settings.TopXXAggregationFlushingAlgorithm; } }
        public int TopTalkersBucketAggingInSeconds { get { return ReceiverApp.DetailsCacheSecondsToExpire; } }
        public int CalculatingThreadsCount { get { return 3; } }

        #endregion
    }
}
