/*
 * Reads per-entity flushing counts and oldest/newest entity ages through a wrapped
 * AggregatedEntityDAL, keeping each answer in an in-memory cache keyed by entity. Each getter
 * first tries its cache. On a miss it logs, queries the inner DAL, stores the result and returns
 * it. Writes go straight to the inner DAL and leave the caches as they are, so a count read soon
 * after a set can still be the earlier cached value.
 */
using System;
using ValteMex.Logging;
using ValteMex.Orion.NetFlow.DAL;
using ValteMex.Orion.NetFlow.Interfaces;

namespace ValteMex.Netflow.Reporting.DAL
{
    using Netflow.Common.Utility;

    internal class AggregatedEntityDALCached : IAggregatedEntityDAL
    {
        private static readonly Log Log = new Log();

        /// <summary>
        /// Holds both oldest and newest ages in one cache; the key suffix added by each getter
        /// keeps the two apart. Both caches are built with a 60-second span.
        /// </summary>
        private readonly KeyValueCache<string, DateTime> entityAgeCache = new KeyValueCache<string, DateTime>(TimeSpan.FromSeconds(60));
        private readonly KeyValueCache<string, int> entityTopFlushingCountCache = new KeyValueCache<string, int>(TimeSpan.FromSeconds(60)); 

        /// <summary>
        /// Every cache miss and every set is delegated to this instance, which is created here
        /// rather than passed in.
        /// </summary>
        private readonly IAggregatedEntityDAL aggregatedEntityDal = new AggregatedEntityDAL();

        public int GetTopFlushingCountForEntity(string entityName)
        {
            int topFlushingCount;

            if (!this.entityTopFlushingCountCache.TryGetValue(entityName, out topFlushingCount))
            {
                Log.DebugFormat("Top flushing count for entity {0} not found in cache, reading from DB.", entityName);
                topFlushingCount = this.aggregatedEntityDal.GetTopFlushingCountForEntity(entityName);
                this.entityTopFlushingCountCache.StoreValue(entityName, topFlushingCount);
            }
            else
            {
                Log.DebugFormat("Top flushing count for entity {0} found in cache, returning value {1}.", entityName, topFlushingCount);
            }

            return topFlushingCount;
        }

        /// <summary>
        /// Does not update entityTopFlushingCountCache; the inner DAL's result is returned
        /// unchanged.
        /// </summary>
        public bool SetTopFlushingCountForEntity(string entityName, int value, bool logToEventLog)
        {
            return this.aggregatedEntityDal.SetTopFlushingCountForEntity(entityName, value, logToEventLog);
        }

        public DateTime OldestEntityAge(AggregatedEntity entity)
        {
            // For an entity whose ToString() gives X, the key is "XOldest", distinct from the
            // "XNewest" key used by NewestEntityAge.
            string entityKey = entity.ToString() + "Oldest";
            DateTime cachedTime;

            if (!this.entityAgeCache.TryGetValue(entityKey, out cachedTime))
            {
                Log.DebugFormat("Oldest entity age for {0} not found in cache, reading from DB.", entity);
                cachedTime = this.aggregatedEntityDal.OldestEntityAge(entity);
                this.entityAgeCache.StoreValue(entityKey, cachedTime);
            }
            else
            {
                Log.DebugFormat("Oldest entity age for {0} found in cache, returning value {1}.", entity, cachedTime);
            }

            return cachedTime;
        }

        public DateTime NewestEntityAge(AggregatedEntity entity)
        {
            string entityKey = entity.ToString() + "Newest";
            DateTime cachedTime;
            
            if (!this.entityAgeCache.TryGetValue(entityKey, out cachedTime))
            {
                Log.DebugFormat("Newest entity age for {0} not found in cache, reading from DB.", entity);
                cachedTime = this.aggregatedEntityDal.NewestEntityAge(entity);
                this.entityAgeCache.StoreValue(entityKey, cachedTime);
            }
            else
            {
                Log.DebugFormat("Newest entity age for {0} found in cache, returning value {1}.", entity, cachedTime);
            }

            return cachedTime;
        }
    }
}
