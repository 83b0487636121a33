/*
 * Throttles NetFlow PDU processing per node when that node's detail tables pile up beyond a
 * configured allowance. RefreshBalance reads the detail-table count for each node. It creates a
 * limiter entry for a node first seen over the limit, tightens that entry's percentage by the
 * restriction step whenever the count grows by more than one table, and drops the entry once the
 * node falls back under. NodeLimitation merges the stored percentage with the smart-filtering
 * percentage for callers, and NeedLimitation reports whether any throttling is in play. All
 * entries live in one dictionary shared under a reader-writer lock with 300 ms timeouts, and the
 * manager is reached through Instance.
 */
using System;
using System.Collections.Generic;
using ValteMex.Logging;
using System.Threading;
using System.Configuration;
using System.Collections;

namespace ValteMex.Orion.NetFlow
{
    class NetflowPDULimiterManager : INetflowPDULimiterManager
    {
        /// <summary>
        /// Set either by InitializeInstance or by the Instance getter on first read.
        /// </summary>
        private static INetflowPDULimiterManager _instance;

        private readonly Log _log = new Log();

        /// <summary>
        /// Detail tables a node may hold, on top of the retained uncompressed increments, before it
        /// counts as over the limit; the constructor replaces values below 2 with 5.
        /// </summary>
        private int _allowance;
        /// <summary>
        /// Percentage points subtracted from a node's limit on each tightening; it is never
        /// negative after construction, so the AddLimit call in RefreshBalance never throws.
        /// </summary>
        private int _restrictionStep;
        private bool _enabled;
        private readonly ReaderWriterLock _lock = new ReaderWriterLock();
        /// <summary>
        /// Maps node id to its limiter; it is read and written only while _lock is held.
        /// </summary>
        private readonly Dictionary<int, NetflowPDULimiter> _limitercol = new Dictionary<int, NetflowPDULimiter>();
        private int _globalMinimumFlows;

        /// <summary>
        /// Per-node state: PduLimit is the percentage still allowed, where -1 means no limit yet
        /// and 0 is the floor, and PreviousTablesCount is the baseline against which further growth
        /// is measured.
        /// </summary>
        class NetflowPDULimiter
        {
            public int PduLimit { get; set; }
            public int PreviousTablesCount { get; set; }

            public NetflowPDULimiter()
            {
                PduLimit = -1;
            }

            /// <summary>
            /// Starts from 100 the first time a nonzero step is applied, so -1 with step 5 gives
            /// 95, then 90, and 3 with step 5 clamps to 0. Returns false only when the limit was
            /// already 0, so callers log a change only while tightening still has an effect.
            /// </summary>
            public bool AddLimit(int limitstep)
            {
                if (limitstep < 0)
                {
                    throw new ArgumentException("limitstep");
                }

                if (PduLimit == -1 && limitstep != 0)
                {
                    PduLimit = 100;
                }

                if (PduLimit != 0)
                {
                    PduLimit -= limitstep;
                    if (PduLimit < 0)
                        PduLimit = 0;

                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Reads all four settings once, so later configuration edits do not reach this instance.
        /// </summary>
        protected NetflowPDULimiterManager()
        {
            // load configuration: allowance, restrictionStep
            _allowance = Allowance;
            _restrictionStep = RestrictionStep;
            _enabled = Enabled;
            _globalMinimumFlows = GlobalMinimumFlows;

            if (_allowance < 2)
            {
                _log.ErrorFormat("Invalid allowance value {0} - default value 5 will be used", _allowance);
                _allowance = 5;
            }
            if (_restrictionStep < 0)
            {
                _log.ErrorFormat("Invalid restrictionStep value {0} - default value 5 will be used", _restrictionStep);
                _restrictionStep = 5;
            }
            if (!_enabled)
            {
                _log.Info("PDU limiter is disabled");
            }
        }

        /// <summary>
        /// Initialize PDU Limiter Manager
        /// </summary>
        /// <param name="logic">new instance</param>
        internal static void InitializeInstance(INetflowPDULimiterManager logic)
        {
            _instance = logic;
        }

        /// <summary>
        /// Returns the manager injected through InitializeInstance if that ran first; otherwise
        /// builds the default one from configuration on first access.
        /// </summary>
        public static INetflowPDULimiterManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new NetflowPDULimiterManager();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Whether the PDU limiter is enabled
        /// </summary>
        private static bool Enabled
        {
            // A missing pduLimiter section, a missing key or an unparsable value ends in the empty
            // catch or falls through, so the result defaults to enabled.
            get
            {
                try
                {
                    Hashtable settcontainer = (Hashtable)ConfigurationManager.GetSection("pduLimiter");

                    if (settcontainer.ContainsKey("enabled"))
                    {
                        return bool.Parse(settcontainer["enabled"].ToString());
                    }
                }
                catch
                { }

                return true;
            }
        }

        private static int Allowance
        {
            // Same fallback as Enabled: any failure reading the section or the key yields 5.
            get
            {
                try
                {
                    Hashtable settcontainer = (Hashtable)ConfigurationManager.GetSection("pduLimiter");

                    if (settcontainer.ContainsKey("allowance"))
                    {
                        return Convert.ToInt32(settcontainer["allowance"]);
                    }
                }
                catch
                { }

                return 5;
            }
        }

        private static int RestrictionStep
        {
            // Also falls back to 5; a negative configured value passes through here and is
            // corrected in the constructor.
            get
            {
                try
                {
                    Hashtable settcontainer = (Hashtable)ConfigurationManager.GetSection("pduLimiter");

                    if (settcontainer.ContainsKey("restrictionStep"))
                        return Convert.ToInt32(settcontainer["restrictionStep"]);
                }
                catch
                { }

                return 5;
            }
        }

        private static int GlobalMinimumFlows
        {
            get
            {
                return Settings.GetInt("pduLimiter", "globalMinFlows", 0);
            }
        }

        /// <summary>
        /// For example, with an allowance of 5 and 4 retained uncompressed increments, a node is
        /// over the limit at 10 tables or more.
        /// </summary>
        private bool IsOverLimit(int detailTableCount)
        {
            return detailTableCount > _allowance + Settings.RetainUncompressedDataIn15MinuteIncrements;
        }

        /// <summary>
        /// Removing a node that has no entry does nothing and logs nothing.
        /// </summary>
        private void RemoveLimitation(int nodeid)
        {
            _lock.AcquireWriterLock(300);
            try
            {
                if (_limitercol.ContainsKey(nodeid))
                {
                    _limitercol.Remove(nodeid);
                    
                    _log.InfoFormat("PDU Restriction removed - node [{0}]", nodeid);
                }
            }
            finally
            {
                _lock.ReleaseWriterLock();
            }
        }

        public bool ExistLimitation
        {
            // True while any node has an entry, even one whose PduLimit is still -1.
            get
            {
                _lock.AcquireReaderLock(300);
                try
                {
                    return !(_limitercol.Count == 0);
                }
                finally
                {
                    _lock.ReleaseLock();
                }
            }
        }

        public bool IsNodeLimited(int nodeid)
        {
            bool result = false;
            _lock.AcquireReaderLock(300);
            try
            {
                result = _limitercol.ContainsKey(nodeid);
            }
            finally
            {
                _lock.ReleaseReaderLock();
            }

            return result;
        }

        /// <summary>
        /// Returns the percentage of PDUs the node may keep, or -1 for no limit.
        /// </summary>
        public int NodeLimitation(int nodeid)
        {
            int result = -1;     // default -1 = no limit
            _lock.AcquireReaderLock(300);
            try
            {
                if (_limitercol.ContainsKey(nodeid))
                {
                    result = _limitercol[nodeid].PduLimit;
                }

                // For example, keeping the top 80 percent gives 20: a stored 95 becomes 75, a node
                // without an entry gets 80, and a stored 10 clamps to 0. When the limiter is
                // disabled or the setting is 100, the stored value or -1 comes back unchanged.
                int smartfilterpercentage = 100 - Settings.SmartFilteringKeepTopPercentage;
                if (_enabled && smartfilterpercentage > 0)
                {
                    if (result != -1)
                        result -= smartfilterpercentage;
                    else
                        result = 100 - smartfilterpercentage;

                    if (result < 0)
                        result = 0;
                }

            }
            finally
            {
                _lock.ReleaseReaderLock();
            }

            return result;
        }

        public int GlobalLimitationMinimumFlows
        {
            get
            {
                return _globalMinimumFlows;
            }
        }

        /// <summary>
        /// Checks in-memory entries before querying the DAL. It only reports and never creates or
        /// removes entries.
        /// </summary>
        public bool NeedLimitation
        {
            get
            {
                if (!_enabled)
                    return false;

                if (ExistLimitation)
                {
                    return true;
                }

                NetFlowDetailDAL detailDal = new NetFlowDetailDAL();
                foreach (KeyValuePair<int, int> item in detailDal.GetDetailTablesCount)
                {
                    if (IsOverLimit(item.Value))
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Any exception is logged and swallowed, and nodes handled before it keep their updates.
        /// Nodes absent from the returned counts are not visited, so their entries stay until a
        /// later refresh reports them.
        /// </summary>
        public void RefreshBalance()
        {
            if (!_enabled)
                return;

            try
            {
                NetFlowDetailDAL detailDal = new NetFlowDetailDAL();
                bool hasChange = false;

                foreach (KeyValuePair<int, int> item in detailDal.GetDetailTablesCount)
                {
                    if (IsOverLimit(item.Value))
                    {
                        // update limit of specified node:
                        NetflowPDULimiter limiter = null;
                        _lock.AcquireWriterLock(300);
                        try
                        {
                            // Reset for each node, so a log line reflects only the node being
                            // handled.
                            hasChange = false;
                            if (_limitercol.ContainsKey(item.Key))
                                limiter = _limitercol[item.Key];

                            // A count at most one above the baseline leaves the limit alone. For
                            // example, with a baseline of 10, a count of 11 changes nothing, 12
                            // tightens the limit and moves the baseline to 12, and 8 lowers the
                            // baseline to 8, so growth is then measured from there.
                            if (limiter != null && item.Value <= limiter.PreviousTablesCount + 1)
                            {
                                // no further limit needed
                                if (item.Value < limiter.PreviousTablesCount)
                                {
                                    limiter.PreviousTablesCount = item.Value;
                                }
                            }
                            else
                            {
                                // First detection only records the baseline and leaves PduLimit at
                                // -1. Throttling starts on a later refresh that sees the count
                                // grow by two or more, which takes the limit to 95 with a step of
                                // 5.
                                if (limiter == null)
                                {
                                    // first time
                                    limiter = new NetflowPDULimiter();
                                    _limitercol[item.Key] = limiter;

                                    hasChange = true;
                                }
                                else
                                {
                                    // limit
                                    if (limiter.AddLimit(_restrictionStep))
                                        hasChange = true;
                                }
                                limiter.PreviousTablesCount = item.Value;
                            }
                            if (hasChange)
                            {
                                _log.InfoFormat("PDU Restriction enabled - node [{0}] - [{1}%] - DetailTableCount = {2}", item.Key, (limiter).PduLimit, limiter.PreviousTablesCount);
                            }
                        }
                        finally
                        {
                            _lock.ReleaseWriterLock();
                        }
                    }
                    else
                    {
                        // A node back at or under the allowance loses its whole entry at once,
                        // with no gradual easing.
                        RemoveLimitation(item.Key);
                    }
                }
            }
            catch (Exception exp)
            {
                _log.Error("NetflowPDULimiterManagaer::RefreshBalance caused exception:", exp);
            }
        }
    }
}
