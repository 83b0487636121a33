using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Threading;
using ValteMex.Logging;
using ValteMex.Netflow.Common;
using ValteMex.Orion.Common;
using ValteMex.Orion.NetFlow.DAL;


namespace ValteMex.Orion.NetFlow
{
    /// <summary>
    /// Base class for rolling flow data up into summary levels 1 to 3, plus the scheduled tasks
    /// that drive and groom them. Only the host registered as the compression engine performs the
    /// work.
    /// </summary>
    internal abstract class Collapse
    {
        protected static readonly Log _log = new Log();

        protected NetFlowSummaryDAL _summaryDAL;
        protected ISettingsDictionary _settings;

        /// <summary>
        /// Process-wide locks that order the levels. Level 2 holds locks 1 and 2, level 3 holds 2
        /// and 3, and grooming holds 3, so neighbouring levels never run at the same time.
        /// </summary>
        private static Mutex _lockSummary1 = new Mutex();
        private static Mutex _lockSummary2 = new Mutex();
        private static Mutex _lockSummary3 = new Mutex();

        protected abstract int Level { get; }

        protected abstract bool Enabled { get; }

        protected abstract TimeSpan AgeToTrigger { get; }

        public Collapse(NetFlowSummaryDAL summaryDAL, ISettingsDictionary settings)
        {
            _summaryDAL = summaryDAL;
            _settings = settings;
        }

        private class TaskDelegateWrapper
        {
            private readonly TimerCallback _callback;

            public TaskDelegateWrapper(TimerCallback callback)
            {
                _callback = callback;
            }

            public TimerCallback Callback
            {
                get { return _callback; }
            }
        }

        private static ISettingsDictionary GetSettings()
        {
            return FlowEnginesDAL.FindEngineSettings(AppContext.HostName);
        }

        /// <summary>
        /// Determines if the host is the compression engine
        /// </summary>
        /// <returns> true if the host is the compression engine </returns>
        internal static bool IsCollapseEngine()
        {
            return FlowEnginesDAL.IsHostTheCompressionEngine(AppContext.HostName);
        }

        /// <summary>
        /// Collapse all detail tables.
        /// </summary>
        /// <param name="settings"></param>
        /// <returns>number of rows inserted into the summary tables.</returns>
        static int CollapseAllLevel1(ISettingsDictionary settings)
        {
            DateTime now = DateTime.Now;
            // determine the interval
            int currentInterval = Interval.FromDateTime(now);
            bool ignoreElapsedInterval = false;

            if (settings == null)
            {
                settings = GetSettings();
            }
            
            // is this the current minute of the interval?
            if (currentInterval > CollapseLevel1.LastIntervalProcessed + 1)
            {
                CollapseLevel1.LastIntervalProcessed = currentInterval;
            }
            else if (currentInterval == CollapseLevel1.LastIntervalProcessed ||
                      now.Minute % Interval.MinutesInInterval < GetDetailCollapseMinuteOffsetFromInterval(settings))
            {
                // Do not collapse, if:
                //  - This interval has already been processed
                // or
                //  - This is not at least a specific number of minutes into the current
                //    interval (All data might not have been inserted from the
                //    previous Interval) (DetailCollapseMinuteOffsetFromInterval)
                // even if the offset is 5, we will count interfaces for limitation as finish work at first 5 minutes
                if (NetflowPDULimiterManager.Instance.ExistLimitation == false)
                    return 0;

                // Early runs neither mark the interval as processed nor touch unlimited nodes, so
                // the normal run later in the interval still happens.
                ignoreElapsedInterval = true;
            }
            else
            {
                // Limit compressions to once per Interval
                CollapseLevel1.LastIntervalProcessed = currentInterval;
            }

            // get the listing of monitored interfaces
            NetFlowSourcesDAL sourcesDal = new NetFlowSourcesDAL();
            IDictionary<int, bool> nodesMonitored,
                                   nodesICMP,
                                   nodesUnmanaged,
                                   sourcesNetPerfMon;
            sourcesDal.GetAllMonitoredInterfaces(out nodesMonitored, out nodesICMP, out nodesUnmanaged, out sourcesNetPerfMon);

            // get the nodes that have detail data
            NetFlowDetailDAL detailDAL = new NetFlowDetailDAL();
            int count = 0;

            bool monitored = false;
            foreach (int nodeId in detailDAL.NodesOfDetailTables)
            {
                // check first if we are able to run compression for this node
                if (ignoreElapsedInterval && !NetflowPDULimiterManager.Instance.IsNodeLimited(nodeId))
                    continue;

                // Nodes missing from the monitored list count as unmonitored, and their detail
                // tables are dropped.
                if (nodesMonitored.TryGetValue(nodeId, out monitored) &&
                    monitored)
                {
                    try
                    {
                        CollapseLevel1 collapser = new CollapseLevel1(new NetFlowSummaryDAL(), settings,
                                                                      new NetFlowDetailDAL(), nodeId);
                        count += collapser.CollapseFlows();
                    }
                    catch (SqlException e)
                    {
                        _log.ErrorFormat("Caught exception while collapsing detail records for nodeID {0}: {1}", nodeId, e);
                    }
                    finally
                    {
                        // refresh detail table limitation balance - if we were limiting for the first 5 minutes of the interval,
                        // this ensures we could get back the whole 10MB of data, so limited nodes will finish as fast as the other
                        // (unlimited) nodes
                        NetflowPDULimiterManager.Instance.RefreshBalance();
                    }
                }
                else
                {
                    _log.InfoFormat("Dropping detail tables with the NodeID of {0} because they are not monitored.", nodeId);
                    try
                    {
                        // We supply the highest TVFP value so that each TVF will only look for a matching table name
                        // prefix and not have to compare any interface data.  This will avoid scenarios in which the
                        // interface data cannot be parsed because it may have been corrupted.
                        detailDAL.UpdateDetailTableView(nodeId, int.MaxValue); 
                        // Keeps the current interval's tables by dropping only up to
                        // currentInterval - 1.
                        detailDAL.DropDetailTables(nodeId, int.MaxValue, currentInterval - 1);
                    }
                    catch (SqlException e)
                    {
                        _log.ErrorFormat("Caught exception while trying to drop unmonitored detail tables with a node id of {0}: {1}", nodeId, e);
                    }
                }

            }
            return count;
        }

        public abstract int CollapseFlows();

        /// <summary>
        /// Collapse the network and application flows and store results in a summary tables for a specific level.
        /// </summary>
        /// <param name="level">Level to collapse.  Must be [1..3]</param>
        /// <param name="nodeId">NodeID to Collapse for Level 1 only</param>
        static private int CollapseLevel(int level,  int nodeId)
        {
            return CollapseLevel(level, nodeId, null);
        }
        static private int CollapseLevel(int level, int nodeId, ISettingsDictionary settings)
        {
            if (settings == null)
            {
                settings = GetSettings();
            }
            Collapse collapser;
            switch (level)
            {
                case 1:
                    collapser = new CollapseLevel1(new NetFlowSummaryDAL(), settings, new NetFlowDetailDAL(), nodeId);
                    break;
                case 2:
                    collapser = new CollapseLevel2(new NetFlowSummaryDAL(), settings, new NetFlowSummaryStateDAL());
                    break;
                case 3:
                     collapser = new CollapseLevel3(new NetFlowSummaryDAL(), settings, new NetFlowSummaryStateDAL());
                    break;
                default:
                    throw new ArgumentOutOfRangeException("level", level, "Collapse level must be in the range 1-3");
            }
            return collapser.CollapseFlows();
        }

        public static void ScheduleTasks(Scheduler scheduler)
        {
            scheduler.Add(new ScheduledTask(
                              "CollapseLevel1",
                              CollapseTaskHandler,
                              new TaskDelegateWrapper(CollapseLevel1Task),
                              TimeSpan.FromMinutes(1),
                              true));
            scheduler.Add(new ScheduledTask(
                              "CollapseLevel2",
                              CollapseTaskHandler,
                              new TaskDelegateWrapper(CollapseLevel2Task),
                              TimeSpan.FromMinutes(5),
                              true));
            scheduler.Add(new ScheduledTask(
                              "CollapseLevel3",
                              CollapseTaskHandler,
                              new TaskDelegateWrapper(CollapseLevel3Task),
                              TimeSpan.FromMinutes(5),
                              true));
            // The first run is delayed by the minutes returned from GetNextGroomingTime.
            // GroomLevel3Task then realigns the interval to midnight.
            scheduler.Add(new ScheduledTask(
                              "GroomLevel3",
                              CollapseTaskHandler,
                              new TaskDelegateWrapper(GroomLevel3Task),
                              TimeSpan.FromMinutes(DAL.CollapserDAL.GetNextGroomingTime()),
                              false,
                              true));

            scheduler.Add(new ScheduledTask(
                              "GroomAggregatedData",
                              (o) =>
                                  {
                                      GroomAggregatedData();
                                  },
                              null,
                              TimeSpan.FromMinutes(Settings.TopXXAggregationDataCleanUpPeriodInMinutes),
                              true, true
                ));

            // Runs on every engine, not just the compression engine, so that a stalled engine can
            // be replaced.
            scheduler.Add(new ScheduledTask(
                              "CheckForStalledCollapseEngine",
                              CheckForStalledCollapseEngineTask,
                              null,
                              TimeSpan.FromMinutes(Settings.CompressionEngineTimeout.TotalMinutes)));
        }

        public static void GroomAggregatedData()
        {
            if (!IsCollapseEngine())
            {
                _log.Debug("Skipping grooming of aggregated data. Task is not run in the compression engine.");
                return;
            }

            ValteMex.Orion.NetFlow.Interfaces.ITopXXEntitiesDAL entitiesDal = new ValteMex.Orion.NetFlow.DAL.TopXXEntitiesDAL();

            // Each entity type is cleaned separately, so a failure on one is logged and does not
            // stop the others.
            foreach (ValteMex.Orion.NetFlow.TopXXProcessing.EntityType entityType in
                Enum.GetValues(typeof(ValteMex.Orion.NetFlow.TopXXProcessing.EntityType)))
            {
                var cleanUpTime = DateTime.Now;
                try
                {
                    var result = entitiesDal.DeleteOldEntities(entityType,
                                                               Settings.DatabaseDefaultTransactionPortion,
                                                               Settings.
                                                                   TopXXAggregationDataRetentionIntervalInHours,
                                                               cleanUpTime);

                    _log.InfoFormat("Deleted {0} rows from table for {1} entity", result, entityType);
                }
                catch (Exception ex)
                {
                    _log.ErrorFormat("Exception thrown during deleting rows from table for {0} entity:\n{1}", entityType, ex.ToString());
                }
            }
        }

        /// <summary>
        /// The state must be a TaskDelegateWrapper, otherwise the cast throws. The start time is
        /// recorded in the database around the work so that other engines can detect a stall.
        /// </summary>
        public static void CollapseTaskHandler(object state)
        {
            TaskDelegateWrapper wrapper = (TaskDelegateWrapper)state;

            // ignore this event if we are not the collapse engine
            if (!IsCollapseEngine())
            {
                _log.Debug("Skipping collapse. Not the compression engine.");
                return;
            }

            // is there a collapse in progress and has it been active for longer than we think it should be?
            if (NetFlowLocksDAL.IsCompressionInProgress())
            {
                _log.Debug("Skipping collapse.  Another engine is currently perfoming a collapse.");
                return;
            }

            // collapse detail records into summary tables
            try
            {
                NetFlowLocksDAL.SetCompressionStartTime();
                if (wrapper.Callback != null)
                {
                    wrapper.Callback(null);
                }
            }
            finally
            {
                // Always cleared, even when the callback throws. Otherwise other engines would see
                // a permanently running compression.
                NetFlowLocksDAL.ClearCompressionStartTime();
            }
        }

        public static void CollapseLevel1Task(object state)
        {
            // WaitOne without a timeout blocks until the lock is free, so the body always runs.
            if (_lockSummary1.WaitOne())
            {
                try
                {
                    // A zero timeout only tests the shutdown event. No new collapse starts once
                    // shutdown has been signalled.
                    if (!AppContext.ShuttingDownEvent.WaitOne(0, false))
                    {
                        CollapseAllLevel1(null);
                    }
                }
                finally
                {
                    _lockSummary1.ReleaseMutex();
                }
            }
        }

        public static void CollapseLevel2Task(object state)
        {
            // Waits for both locks together, so level 2 never overlaps level 1 or level 3.
            if (WaitHandle.WaitAll(new WaitHandle[] { _lockSummary1, _lockSummary2 }))
            {
                try
                {
                    if (!AppContext.ShuttingDownEvent.WaitOne(0, false))
                    {
                        CollapseLevel(2, 0);
                    }
                }
                finally
                {
                    // Both mutexes must be released by the same thread that acquired them, which
                    // is the case within this method.
                    _lockSummary1.ReleaseMutex();
                    _lockSummary2.ReleaseMutex();
                }
            }
        }

        public static void CollapseLevel3Task(object state)
        {
            if (WaitHandle.WaitAll(new WaitHandle[] { _lockSummary2, _lockSummary3 }))
            {
                try
                {
                    if (!AppContext.ShuttingDownEvent.WaitOne(0, false))
                    {
                        CollapseLevel(3, 0);
                    }
                }
                finally
                {
                    _lockSummary2.ReleaseMutex();
                    _lockSummary3.ReleaseMutex();
                }
            }
        }

        public static void GroomLevel3Task(object state)
        {
            if (_lockSummary3.WaitOne())
            {
                try
                {
                    if (!AppContext.ShuttingDownEvent.WaitOne(0, false))
                    {
                        // shift the grooming task so that it occurs at midnight tomorrow
                        DateTime nextTask = DateTime.Today.AddDays(1);

                        // once the interval is a whole day, the schedule is already aligned
                        if (Scheduler.Instance["GroomLevel3"].Interval != TimeSpan.FromDays(1))
                        {
                            // if the new schedule time would be the same as the current time, set
                            // the interval to 24 hours; otherwise, set the interval to match the expected timing
                            // of midnight the following day.
                            if (nextTask.Hour == DateTime.Now.Hour &&
                                nextTask.Minute == DateTime.Now.Minute)
                            {
                                Scheduler.Instance["GroomLevel3"].Interval = TimeSpan.FromDays(1);
                            }
                            else
                            {
                                // Sets the interval to the whole minutes left until midnight, plus
                                // 1. For example, at 22:30:20 there are 89.66 minutes left,
                                // truncated to 89, so the interval becomes 90 minutes and the next
                                // run lands just after midnight.
                                Scheduler.Instance["GroomLevel3"].Interval =
                                    TimeSpan.FromMinutes(Math.Truncate((DateTime.Today.AddDays(1) - DateTime.Now).TotalMinutes) + 1);
                            }
                            _log.InfoFormat("Next grooming shifted to {0}", (DateTime.Now + Scheduler.Instance["GroomLevel3"].Interval));
                        }

                        CollapseLevel3 collapser = new CollapseLevel3(new NetFlowSummaryDAL(), GetSettings(), new NetFlowSummaryStateDAL());
                        collapser.GroomLevel3();
                        DAL.CollapserDAL.UpdateGroomingStats();
                    }
                }
                finally
                {
                    _lockSummary3.ReleaseMutex();
                }
            }
        }

        /// <summary>
        /// On the compression engine this clears its own start-time lock. On other engines it takes
        /// over the role once a running compression is older than CompressionEngineTimeout.
        /// </summary>
        public static void CheckForStalledCollapseEngineTask(object state)
        {
            // if the compression engine is stalled we want to promote some other engine
            // if we are the compression engine then we are obviously not stalled
            if (IsCollapseEngine())
            {
                _log.Debug("Clearing CompressionStartTime lock from local Compression Engine");
                NetFlowLocksDAL.ClearCompressionStartTime();
            }
            else
            {
                // take over the compression engine role if the running compression is older than the timeout
                if (NetFlowLocksDAL.GetCompressionStartTimeAge() > Settings.CompressionEngineTimeout)
                {
                    _log.InfoFormat(
                        "CompressionStartTimeAge is older that engine timeout of {0} minutes.  Setting compression engine to {1}",
                        Settings.CompressionEngineTimeout.TotalMinutes, AppContext.HostName);
                    // The role is claimed first, and then the stale start time is cleared so that
                    // this host's own tasks are not skipped.
                    FlowEnginesDAL.SetCompressionEngine(AppContext.HostName);
                    NetFlowLocksDAL.ClearCompressionStartTime();
                }

                // we don't want other engines prepared to take over the compression engine role because this one has
                // stopped responding to also become ready to take over this role
                FlowEnginesDAL.ResetCompressionEngineIfNotResponding(Settings.CompressionEngineTimeout, AppContext.HostName);
            }
        }

        private int GroomLevel3()
        {
            if (_settings.GetBool("EnableTruncationOfCompressedData"))
            {
                TimeSpan retainDataBeyondDays = TimeSpan.FromDays(_settings.GetInt("RetainCompressedDataInDays"));
                // The cut-off is counted from midnight today. For example, a setting of 30 days
                // keeps intervals from 30 days before today onward.
                int retainDataBeyondInterval = Interval.FromDateTime(DateTime.Now.Date - retainDataBeyondDays);

                using (SqlConnection cn = DatabaseFunctions.OpenNewDatabaseConnection())
                {
                    int rows = 0;
                    // Deletes intervals 0 through cut-off - 1 at every level, all on one
                    // connection with no transaction.
                    rows += _summaryDAL.DeleteFlowsByIntervalRange(1, 0, retainDataBeyondInterval - 1, cn, null);
                    rows += _summaryDAL.DeleteFlowsByIntervalRange(2, 0, retainDataBeyondInterval - 1, cn, null);
                    rows += _summaryDAL.DeleteFlowsByIntervalRange(3, 0, retainDataBeyondInterval - 1, cn, null);
                    return rows;
                }
            }
            return 0;
        }

        /// <summary>
        /// get the offset into the interval to begin compression. 
        /// </summary>
        /// <param name="settings"></param>
        /// <returns>default if setting is not found; static 14 minute max</returns>
        private static int GetDetailCollapseMinuteOffsetFromInterval(ISettingsDictionary settings)
        {
            // Defaults to 5 when the setting is missing or cannot be read. The result is clamped
            // to 0 to 14.
            int offset = 5;
            try
            {
                offset = settings.GetInt("DetailCollapseMinuteOffsetFromInterval");
            }
            catch
            {
                // using the default if there is a problem reading the setting
            }
            if (offset < 0) return 0;
            if (offset > 14) return 14;
            return offset;
        }
    }
}
