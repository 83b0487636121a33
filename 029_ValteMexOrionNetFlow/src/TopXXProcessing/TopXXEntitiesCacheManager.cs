/*
 * Collects flow detail rows into registered top-entity collections and periodically writes each
 * collection's extracted entities to the database through a thread-pool work group. The
 * constructor applies settings and schedules a one-shot tick for the end of the current flushing
 * interval plus a delay. That tick replaces itself with a task repeating every flushing interval.
 * Each repeating tick queues one flush per registered collection, and each flush streams entities
 * in portions to the data layer under a lock shared by all instances, then may request a
 * statistics update. Registering copies the manager's flushing settings into a collection, while
 * unregistering and shutdown switch collections to per-interval flushing and queue a final flush.
 */
using System;
using Amib.Threading;
using System.Collections.Generic;
using ValteMex.Netflow.Common;
using ValteMex.Orion.NetFlow.AutoFlushing;
using ValteMex.Logging;
using ValteMex.Orion.NetFlow.Interfaces;
using ValteMex.Orion.NetFlow.PropertyAccessors;

namespace ValteMex.Orion.NetFlow.TopXXProcessing
{
    public class TopXXEntitiesCacheManager : ITopXXEntitiesCacheManager
    {
        private static readonly Log log = new Log();
        private readonly ITopXXEntitiesDAL _dal;
        private ISmartThreadPool _smartThreadPool;

        /// <summary>
        /// Every flush, whether scheduled, final or from shutdown, goes through this group, so its
        /// concurrency and post-execute logging apply to all of them.
        /// </summary>
        private readonly IWorkItemsGroup _flushItemGroup;
        /// <summary>
        /// Holds the one-shot initial task until it fires, then the repeating task; ShutDown and
        /// the FlushingMinuteInterval setter act on whichever one is current.
        /// </summary>
        private ScheduledTask _flushingTask;
        private IScheduler _scheduler;

        /// <summary>
        /// Iterated by ticks and AddData, and changed by registration, under _aggregatorsLocker.
        /// </summary>
        private List<ITopXXEntityCollection> _aggregatingCollections = new List<ITopXXEntityCollection>();
        private FlushingAlgorithm _flushingAlgortithm;
        private int _topToAdd;
        private int _flushingMinuteInterval;
        private ITopXXSettings _settings;
        /// <summary>
        /// Static, so database writes are serialized across all manager instances, not only within
        /// one.
        /// </summary>
        private static object flushLocker = new object();
        private object _aggregatorsLocker = new object();

        public TopXXEntitiesCacheManager(ITopXXEntitiesDAL dal, ISmartThreadPool smartThreadPool, IScheduler scheduler, ITopXXSettings settings)
        {
            _dal = dal;
            _smartThreadPool = smartThreadPool;

            _scheduler = scheduler;

            _settings = settings;

            var workInfo = new WIGStartInfo();
            workInfo.FillStateWithArgs = true;
            workInfo.PostExecuteWorkItemCallback = PostExecuteHandler;
            // At most settings.CalculatingThreadsCount flushes run at the same time.
            _flushItemGroup = _smartThreadPool.CreateWorkItemsGroup(settings.CalculatingThreadsCount, workInfo);

            // Must run before the scheduling below, because the initial delay is computed from
            // _flushingMinuteInterval.
            Initalize(settings);

            // Written to a static shared by all instances; for example, 60 seconds of bucket aging
            // gives a 90-second delay.
            TopXXUtils.FlushingDelay = TimeSpan.FromSeconds(30 + settings.TopTalkersBucketAggingInSeconds);

            // Get time to next interval and add FlushingDelay to be sure to postprocess previous data when we start

            //Create task to agregate
            var toInitalInterval = TopXXUtils.GetSpanToEndOfCurrentInterval(DateTime.Now, _flushingMinuteInterval) + TopXXUtils.FlushingDelay;

            // The first tick waits for the rest of the current interval plus FlushingDelay; its
            // flags differ from the repeating task's, which passes false for both.
            _flushingTask = new ScheduledTask("TopXXAgregationTick", o => InitialFlushHandler(), null, toInitalInterval, true, true);
            scheduler.Add(_flushingTask);
        }

        /// <summary>
        /// Besides setting fields, it writes the static TopXXUtils.MinutesInInterval, which every
        /// instance shares.
        /// </summary>
        void Initalize(ITopXXSettings settings)
        {
            _flushingMinuteInterval = settings.FlushingIntervalInMinutes;
            TopXXUtils.MinutesInInterval = settings.FlushingIntervalInMinutes;
            AggingMinuteInterval = settings.AggregationIntervalInMinutes;
            _topToAdd = settings.TopCountOfEntitiesToAdd;

            _flushingAlgortithm = settings.FlushingAlgorithm;
        }

        private void PostExecuteHandler(IWorkItemResult wir)
        {
            if (wir.Exception != null)
                log.ErrorFormat("There was an exception during TopXXExtracting: {0}", wir.Exception.ToString());
        }

        /// <summary>
        /// Runs once, replacing the aligned one-shot task with one that repeats every
        /// _flushingMinuteInterval minutes from this point.
        /// </summary>
        private void InitialFlushHandler()
        {
            _scheduler.Remove(_flushingTask);

            _flushingTask = new ScheduledTask("TopXXAgregationTick", o  => FlushHandler(), null, TimeSpan.FromMinutes(_flushingMinuteInterval), false, false);

            _scheduler.Add(_flushingTask);
        }

        /// <summary>
        /// Only queues work: the lock covers the enumeration, and the flushes run later on pool
        /// threads after the lock is released.
        /// </summary>
        private void FlushHandler()
        {
            lock (_aggregatorsLocker)
            {
                foreach (var collection in _aggregatingCollections)
                {
                    _flushItemGroup.QueueWorkItem(FlushTopXXEntities, collection);
                }
            }
        }

        /// <summary>
        /// Runs on pool threads, possibly for several collections at once, and writes the
        /// collection's current entities to its TableName.
        /// </summary>
        public void FlushTopXXEntities(ITopXXEntityCollection entityCollection)
        {
            var extractingProcessStart = DateTime.Now;
            log.DebugFormat("{0}.FlushTopXXEntities - start extracting data", entityCollection.AggregatorName);

            var entities = entityCollection.ExtractTopXXEntities();

            var extractingProcessEnd = DateTime.Now;
            log.DebugFormat("{0}.FlushTopXXEntities - Start flushing TopXX rows. [Extracting took {1}ms]", entityCollection.AggregatorName, (extractingProcessEnd - extractingProcessStart).TotalMilliseconds);

            // Column order is StartTime, InterfaceID, one column per aggregation key name, then
            // the traffic totals.
            SingleTypeAccessor<ITopXXEntity> dbAccessor = new SingleTypeAccessor<ITopXXEntity>()
                .AddColumn("StartTime", o => o.StartTime)
                .AddColumn("InterfaceID", o => o.InterfaceID);

            
            string[] aggregationKeyNames = entityCollection.AggregationKeyNames;
            for (var i = 0; i < aggregationKeyNames.Length; i++)
            {
                // A fresh copy per iteration, so each lambda keeps its own index; capturing i
                // would make every key column read index Length when evaluated.
                var index = i;
                // Conversion runs once per key column per entity, and its result is indexed by key
                // position, so it must return values in AggregationKeyNames order.
                dbAccessor.AddColumn(aggregationKeyNames[index], o => (entityCollection.ConvertAggregationKeyToDBColumns(o.AggregationKeyWrap))[index]);
            }

            // Alternating-key collections split each direction into Tx and Rx totals, giving eight
            // columns instead of four.
            if(entityCollection.HasAlternatingAggregatingKey)
            {
                dbAccessor
                    .AddColumn("TotalInTxBytes", o => o.TotalInTxBytes)
                    .AddColumn("TotalInRxBytes", o => o.TotalInRxBytes)
                    .AddColumn("TotalOutTxBytes", o => o.TotalOutTxBytes)
                    .AddColumn("TotalOutRxBytes", o => o.TotalOutRxBytes)
                    .AddColumn("TotalInTxPackets", o => o.TotalInTxPackets)
                    .AddColumn("TotalInRxPackets", o => o.TotalInRxPackets)
                    .AddColumn("TotalOutTxPackets", o => o.TotalOutTxPackets)
                    .AddColumn("TotalOutRxPackets", o => o.TotalOutRxPackets);
            }
            else
            {
                dbAccessor
                    .AddColumn("TotalInBytes", o => o.TotalInBytes)
                    .AddColumn("TotalOutBytes", o => o.TotalOutBytes)
                    .AddColumn("TotalInPackets", o => o.TotalInPackets)
                    .AddColumn("TotalOutPackets", o => o.TotalOutPackets);
            }

            using (var enubleDataReader = new EnumerableDataReader<ITopXXEntity>(dbAccessor, entities, 50000))
            {
                log.DebugFormat("FlushTopXXEndpoints - start flushing to DB");
                var dbFlushProcessStart = DateTime.Now;
                // The do-while writes before calling NextPortion, so the data layer is called at
                // least once even when there are no entities.
                do
                {
                    //lock DB access
                    lock (flushLocker)
                    {
                        _dal.FlushTopXXEntities(entityCollection.TableName, enubleDataReader);
                    }
                } while (enubleDataReader.NextPortion());
               
                log.DebugFormat("{0}.FlushTopXXEntities - finish flushing to DB [flushing took {1}ms]", entityCollection.AggregatorName, ((DateTime.Now - dbFlushProcessStart).TotalMilliseconds));
            }
            
            if (Collapse.IsCollapseEngine())
            {
                if (GlobalSettingsDALCached.DbStatsUpdate_EnableForAggregated)
                {
                    var MinDelaybStatistics = GlobalSettingsDALCached.DbStatsUpdate_AggregatedTablesMinDelay;

                    // Example: with a 60-minute delay and a last update at 10:00, a flush at 10:59
                    // skips, and one at 11:00 or later requests an update.
                    if (DateTime.Now >= entityCollection.LatestDbStatsUpdate + MinDelaybStatistics)
                    {
                        log.DebugFormat("Updating DB statistics for table: '{0}'. Latest update: {1}, minimum delay: {2}", entityCollection.TableName, entityCollection.LatestDbStatsUpdate, MinDelaybStatistics);
                        // Passes two minutes less than the minimum delay.
                        DbStatisticsHelper.UpdateStatisticsAsync(entityCollection.TableName, MinDelaybStatistics.Subtract(TimeSpan.FromMinutes(2)));
                        // Recorded when the request is made, not when the asynchronous update
                        // finishes.
                        entityCollection.LatestDbStatsUpdate = DateTime.Now;
                    } 
                    else
                    {
                        log.DebugFormat("Skipping update DB statistics for table: '{0}'. Latest update: {1}, minimum delay: {2}", entityCollection.TableName, entityCollection.LatestDbStatsUpdate, MinDelaybStatistics);
                    }
                } 
                else
                {
                    log.Debug("Manual statistics update isn't enabled for aggregated tables, skipping.");
                }
            }
            else
            {
                log.Debug("This is not collapse engine. Skipping manual statistics update.");
            }
            
            var dbFlushProcessEnd = DateTime.Now;
            log.DebugFormat("{0}.FlushTopXXEntities - TopXX rows were flushed successfully to DB. [whole proces took {1}ms]", entityCollection.AggregatorName, (dbFlushProcessEnd - extractingProcessStart).TotalMilliseconds);  
        }

        #region ITopXXEntitiesCacheManager Members

        /// <summary>
        /// The same batch goes to every registered collection in turn.
        /// </summary>
        public void AddData(int nodeId, IEnumerable<NetFlowDetailRow> data)
        {
            lock (_aggregatorsLocker)
            {
                foreach (var collection in _aggregatingCollections)
                {
                    collection.AddData(nodeId, data);
                }
            }
        }

        /// <summary>
        /// Returns false and changes nothing if already registered. Otherwise it configures the
        /// collection before adding it, so the collection gets no data or ticks unconfigured.
        /// </summary>
        public bool RegisterAggregator(ITopXXEntityCollection aggregatorCollection)
        {
            if (_aggregatingCollections.Contains(aggregatorCollection))
            { 
                return false;
            }
            else
            {
                aggregatorCollection.FlushingAlgorithm = _flushingAlgortithm;
                // Reads the same value as _flushingMinuteInterval through the private getter.
                aggregatorCollection.FlushingMinuteInterval = FlushingMinuteInterval;
                aggregatorCollection.AggingMinuteInterval = AggingMinuteInterval;
                aggregatorCollection.TopToAdd = _topToAdd;

                lock (_aggregatorsLocker) _aggregatingCollections.Add(aggregatorCollection);

                return true;
            }
        }

        /// <summary>
        /// After removal the collection receives no more data or ticks. One final flush in
        /// per-interval mode is then queued for what it still holds.
        /// </summary>
        public bool UnRegisterAggregator(ITopXXEntityCollection aggregatorCollection)
        {
            bool isRemoved;
            lock (_aggregatorsLocker)
            {
                isRemoved = _aggregatingCollections.Remove(aggregatorCollection);
            }

            if (isRemoved)
            {
                aggregatorCollection.FlushingAlgorithm = FlushingAlgorithm.EachIntervalSeparately;
                _flushItemGroup.QueueWorkItem(FlushTopXXEntities, aggregatorCollection);
            }

            return isRemoved;
        }
        #endregion

        /// <summary>
        /// Stops future ticks first, then queues a highest-priority final flush per collection with
        /// post-execute forced to run; it does not wait for them.
        /// </summary>
        public void ShutDown()
        {
            _scheduler.Remove(_flushingTask);

            foreach (var collection in _aggregatingCollections)
            {
                collection.FlushingAlgorithm = FlushingAlgorithm.EachIntervalSeparately;
                _flushItemGroup.QueueWorkItem(
                    o =>
                        {
                            FlushTopXXEntities(o as ITopXXEntityCollection);
                            return null;
                        }, collection, PostExecuteHandler, CallToPostExecute.Always, WorkItemPriority.Highest);
            }
        }

        /// <summary>
        /// Waits up to timeout for the whole group to go idle, including flushes that were queued
        /// earlier.
        /// </summary>
        public void ShutDown(TimeSpan timeout)
        {
            ShutDown();
            _flushItemGroup.WaitForIdle(timeout);
        }

        public int FlushingMinuteInterval
        {
            private get { return _flushingMinuteInterval; }
            // Changes the interval of whichever task is current; registered collections keep the
            // value they received at registration.
            set { _flushingTask.Interval = TimeSpan.FromMinutes(value); _flushingMinuteInterval = value; }
        }

        /// <summary>
        /// Copied into collections only when they register.
        /// </summary>
        public int AggingMinuteInterval { private get; set; }
    }
}
