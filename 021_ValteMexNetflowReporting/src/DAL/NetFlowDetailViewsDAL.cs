/*
 * Caches, per node ID, the oldest valid detail interval returned by
 * dbo.swsp_NetFlowGetViewMinimumInterval, and refreshes an entry when it is missing or older than
 * MaxAgeSeconds. Lookups run under a reader lock. A refresh upgrades that lock to a writer lock,
 * writes the dictionary, then downgrades again, so the caller still holds the reader lock when it
 * reads the entry. The static accessors use an injected implementation or lazily create this one.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Threading;
using ValteMex.Logging;
using ValteMex.Orion.Common;

namespace ValteMex.Netflow.Reporting.DAL
{
    internal class NetFlowDetailViewsDAL : INetFlowDetailViewsDAL
    {
        /// <summary>
        /// Maps node ID to its cached interval and refresh time; it is read and written only while
        /// _lock is held.
        /// </summary>
        private readonly Dictionary<long, DetailViewRecord> _viewIntervals = new Dictionary<long, NetFlowDetailViewsDAL.DetailViewRecord>();
        private readonly ReaderWriterLock _lock = new ReaderWriterLock();
        /// <summary>
        /// Freshness limit in seconds; an entry updated 31 s ago is refreshed with the default of
        /// 30.
        /// </summary>
        public int MaxAgeSeconds = 30;

        /// <summary>
        /// Also serves as the monitor that guards the lazy creation in Instance.
        /// </summary>
        private static ValteMex.Logging.Log _log = new ValteMex.Logging.Log(); 

        private struct DetailViewRecord
        {
            public int OldestValidInterval;
            public DateTime LastUpdate;
        }

        # region INetFlowDetailViewsDAL members

        private static INetFlowDetailViewsDAL _instance;

        /// <summary>
        /// Replaces the shared instance, so any later call through Instance or the static
        /// GetOldestDetailInterval uses the supplied implementation.
        /// </summary>
        internal static void InitializeInstance(INetFlowDetailViewsDAL logic)
        {
            _instance = logic;
        }

        public static INetFlowDetailViewsDAL Instance
        {
            get 
            {
                lock (_log)
                {
                    if (_instance == null)
                        _instance = new NetFlowDetailViewsDAL();

                    return _instance;
                }
            }
        }

        int INetFlowDetailViewsDAL.GetOldestDetailInterval(long nodeID)
        {
            // Waits at most 250 ms; ReaderWriterLock throws an ApplicationException on timeout,
            // before the try block, so no release is attempted.
            _lock.AcquireReaderLock(250);
            try
            {
                if (_viewIntervals.ContainsKey(nodeID))
                {
                    TimeSpan sp = DateTime.Now.Subtract(_viewIntervals[nodeID].LastUpdate);
                    // Stale only when the age strictly exceeds MaxAgeSeconds; exactly 30 s old is
                    // still served from the cache.
                    if (MaxAgeSeconds < sp.TotalSeconds)
                        Update(nodeID);
                }
                else
                {
                    Update(nodeID);
                }
                return _viewIntervals[nodeID].OldestValidInterval;
            }
            finally
            {
                _lock.ReleaseReaderLock();
            }
        }

        public static int GetOldestDetailInterval(long nodeID)
        {
            return Instance.GetOldestDetailInterval(nodeID);
        }
        #endregion

        private void Update(long nodeID)
        {
            // Upgrading needs the reader lock that GetOldestDetailInterval already holds, and the
            // cookie records that state so it can be restored.
            LockCookie lc = _lock.UpgradeToWriterLock(250);
            try
            {
                using (SqlCommand command = SqlHelper.GetStoredProcCommand("dbo.swsp_NetFlowGetViewMinimumInterval"))
                {
                    command.Parameters.AddWithValue("@NodeID", nodeID);
                    using (IDataReader reader = SqlHelper.ExecuteReader(command))
                    {
                        if (reader.Read())
                        {
                            DetailViewRecord rec;
                            object val = reader.GetValue(0);
                            // A NULL minimum is stored as Int32.MaxValue, giving callers a numeric
                            // value rather than a null.
                            if (val != null && val != DBNull.Value)
                                rec.OldestValidInterval = reader.GetInt32(0);
                            else 
                                rec.OldestValidInterval = Int32.MaxValue; 

                            rec.LastUpdate = DateTime.Now;
                            _viewIntervals[nodeID] = rec;
                        }
                    }
                }
            }
            finally
            {
                // Returns to the reader lock rather than releasing it, because the caller's
                // finally block releases a reader lock.
                _lock.DowngradeFromWriterLock(ref lc);
            }
        }

    }
}
