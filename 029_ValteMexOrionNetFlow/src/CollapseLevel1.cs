/*
 * Runs the first-level collapse for one node. When enabled, it derives an interval window from
 * settings and the current time, has the detail DAL collapse and then drop that node's detail
 * tables, and adds the collapsed row count to performance counters. The newest collapsed interval
 * is kept per node in a static dictionary that other code can query. A static timestamp throttles
 * statistics updates of the level-1 summary table across every instance.
 */
using System;
using System.Collections.Generic;
using ValteMex.Logging;
using ValteMex.Netflow.Common;
using ValteMex.Orion.Common;

namespace ValteMex.Orion.NetFlow
{
    internal class CollapseLevel1 : Collapse
    {
        public CollapseLevel1(NetFlowSummaryDAL summaryDAL, ISettingsDictionary settings, NetFlowDetailDAL detailDAL, int nodeId)
            : base(summaryDAL, settings)
        {
            _nodeId = nodeId;
            _detailDAL = detailDAL;
        }

        protected override int Level
        {
            get { return 1; }
        }

        protected override bool Enabled
        {
            get { return _settings.GetBool("CollapseEnabled1"); }
        }

        protected override TimeSpan AgeToTrigger
        {
            get { return Interval.ToTimeSpan(_settings.GetInt("RetainUncompressedDataIn15MinuteIncrements")); }
        }

        /// <summary>
        /// One interval more than the retention setting, so with the setting at 4 and the current
        /// interval at 1000, id1 becomes 995; AgeToTrigger converts the setting without this extra
        /// interval.
        /// </summary>
        private int AgeToTriggerInIntervals
        {
            get { return _settings.GetInt("RetainUncompressedDataIn15MinuteIncrements") + 1; }
        }

        static private int _lastIntervalProcessed = 0;
        static public int LastIntervalProcessed
        {
            get { return CollapseLevel1._lastIntervalProcessed;}
            set { CollapseLevel1._lastIntervalProcessed = value;}
        }

        /// <summary>
        /// Maps node ID to the newest interval passed to SetLastIntervalCollapsed; static and
        /// shared by all instances, so reads and writes lock on the dictionary itself.
        /// </summary>
        static private Dictionary<int, int> _collapsedInterval = new Dictionary<int, int>();

        private readonly int _nodeId;
        private readonly NetFlowDetailDAL _detailDAL;
        /// <summary>
        /// Returns 0 for a node that has no recorded collapse yet.
        /// </summary>
        public static int GetLastIntervalCollapsed(int nodeID)
        {
            int value;
            lock (_collapsedInterval)
            {
                value = 0;
                if (_collapsedInterval.TryGetValue(nodeID, out value))
                {
                    return value;
                }
            }
            return 0;

        }

        static internal void SetLastIntervalCollapsed(int nodeID, int interval)
        {
            // the lock is held only for dictionary access
            lock (_collapsedInterval)
            {
                _collapsedInterval[nodeID] = interval;
            }

        }


        /// <summary>
        /// Static with its own lock, so the throttle applies to all nodes together: at most one
        /// statistics update per delay period in the process, not one per node.
        /// </summary>
        private static DateTime latestDbStatsUpdate = DateTime.MinValue;
        private static object dbStatsUpdateLock = new object();

        public override int CollapseFlows()
        {
            if (!this.Enabled)
            {
                return 0;
            }

            // id1 is the upper and id2 the lower bound of the window, both interval IDs; id2 steps
            // back RetainCompressedDataInDays times IntervalsInDay intervals from now. The node's
            // last collapsed interval is set to id1 before the DAL calls, so it changes even if
            // they throw.
            int maxIntervalId = Interval.FromDateTime(DateTime.Now);
            int id1 = maxIntervalId - this.AgeToTriggerInIntervals;
            int id2 =
                maxIntervalId
                - (_settings.GetInt("RetainCompressedDataInDays")*Interval.IntervalsInDay);
            // update last (max) collapsed interval
            CollapseLevel1.SetLastIntervalCollapsed(_nodeId, id1);
            _log.InfoFormat("Collapsing all detail tables with node ID of {0} and an interval range of {1} - {2}.", _nodeId, id2, id1);
            int maxTablesToCollapse = this.MaxTablesToCollapse;

            // Collapses at most MaxTablesToCollapse detail tables for this node between id2 and
            // id1; the returned row count feeds both counters and is the method's result.
            int collapsedLogsCount = this._detailDAL.CollapseDetailTables(this._nodeId, maxTablesToCollapse, id1, id2);
            SWPerfMonCounters.IncrementCounter("Collapsed Records Per Second", collapsedLogsCount);
            SWPerfMonCounters.IncrementCounter("Total Collapsed Records", collapsedLogsCount);

            // Dropping runs after collapsing, with the same table limit and upper bound id1.
            _detailDAL.DropDetailTables(_nodeId, maxTablesToCollapse, id1);

            if(GlobalSettingsDALCached.DbStatsUpdate_EnableForSummary)
            {
                var delay = GlobalSettingsDALCached.DbStatsUpdate_Summary1TableMinDelay;
                var tableName = NetFlowSummaryDAL.GetTableName(this.Level);
                
                lock(dbStatsUpdateLock)
                {
                    // Checking and stamping the time under one lock makes concurrent collapses see
                    // the new timestamp and skip; the async update is given the delay less two
                    // minutes.
                    if(DateTime.Now >= latestDbStatsUpdate + delay)
                    {
                        _log.DebugFormat("Updating DB statistics for table: '{0}'. Latest update: {1}, minimum delay: {2}", tableName, latestDbStatsUpdate, delay);
                        DbStatisticsHelper.UpdateStatisticsAsync(tableName, delay.Subtract(TimeSpan.FromMinutes(2)));

                        latestDbStatsUpdate = DateTime.Now;
                    }
                    else
                    {
                        _log.DebugFormat("Skipping update DB statistics for table: '{0}'. Latest update: {1}, minimum delay: {2}", tableName, latestDbStatsUpdate, delay);
                    }
                }
            }
            else
            {
                _log.Debug("Manual statistics update isn't enabled for Summary tables, skipping.");
            }

            return collapsedLogsCount;
        }

        private int MaxTablesToCollapse
        {
            get
            {
                return this._settings.GetInt("MaxTablesToCollapse");
            }
        }


        
    }
}
