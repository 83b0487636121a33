/*
 * Writes one node's cached flow details for a sampling interval to the database. ProcessCachedData
 * drops data for intervals that were already collapsed and trims the flows with the node's
 * limiter. It bulk-inserts the remaining flows in portions, then feeds the IP address cache, the
 * search-by-address and search-by-port tables, and optionally top-XX aggregation. Search-table
 * writes are serialized across all instances by static locks. Construction registers three
 * aggregators with a top-XX cache manager, which ShutDown stops.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using Amib.Threading;
using ValteMex.Orion.NetFlow.AutoFlushing;
using ValteMex.Orion.NetFlow.PropertyAccessors;
using ValteMex.Logging;
using ValteMex.Orion.NetFlow.Interfaces;
using ValteMex.Orion.NetFlow.TopXXProcessing;
using ValteMex.Orion.Common;

namespace ValteMex.Orion.NetFlow.Workflow
{
    /// <summary>
    /// An object for storing sampled data after traffic analysis.
    /// </summary>
    internal class CachedDataStorage
    {
        /// <summary>
        /// Create instance of <see cref="CachedDataStorage"/> with
        /// given <see cref="INetFlowDetailDAL"/> and <see cref="INetFlowSearchDAL"/> 
        /// objects for saving data.
        /// </summary>
        /// <param name="netFlowDetailDAL">An instance of <see cref="INetFlowDetailDAL"/> object.</param>
        /// <param name="netFlowSearchDAL">An instance of <see cref="INetFlowSearchDAL"/> object.</param>
        /// <param name="topXXEntitiesDAL">An instance of <see cref="ITopXXEntitiesDAL"/> object.</param>
        /// <param name="smartThreadPool">Thread pool used for top entities aggregation.</param>
        /// <exception cref="ArgumentNullException"><paramref name="netFlowDetailDAL"/> or <paramref name="netFlowSearchDAL"/>
        /// or <paramref name="topXXEntitiesDAL"/> is null.</exception>
        public CachedDataStorage(INetFlowDetailDAL netFlowDetailDAL, INetFlowSearchDAL netFlowSearchDAL, ITopXXEntitiesDAL topXXEntitiesDAL,
                                 SmartThreadPool smartThreadPool)
        {
            if (netFlowDetailDAL == null)
            {
                throw new ArgumentNullException("netFlowDetailDAL");
            }

            if (netFlowSearchDAL == null)
            {
                throw new ArgumentNullException("netFlowSearchDAL");
            }

            if (topXXEntitiesDAL == null)
            {
                throw new ArgumentNullException("topXXEntitiesDAL");
            }

            _netFlowSearchDAL = netFlowSearchDAL;
            _netFlowDetailDAL = netFlowDetailDAL;
            _topXXEntitiesDAL = topXXEntitiesDAL;

            // Endpoints and applications are aggregated under int keys, conversations under long
            // keys.
            _topXXEntitiesCacheManager = new TopXXEntitiesCacheManager(topXXEntitiesDAL, smartThreadPool, Scheduler.Instance, new TopXXSettings());
            _topXXEntitiesCacheManager.RegisterAggregator(new TopXXEntityCollection<int>(new TopEndpointKeyConverter()));
            _topXXEntitiesCacheManager.RegisterAggregator(new TopXXEntityCollection<long>(new TopConversationKeyConverter()));
            _topXXEntitiesCacheManager.RegisterAggregator(new TopXXEntityCollection<int>(new TopApplicationKeyConverter()));
        }

        /// <summary>
        /// Process given cached detail data. This step includes data filtering
        /// which is based on router node's throughput. Also, record all sampling IP addresses and
        /// ports to corresponding search tables.
        /// </summary>
        /// <param name="data">List of sampled data with the same interval.</param>
        /// <exception cref="ArgumentNullException"><paramref name="data"/> is null.</exception>
        public void ProcessCachedData(CachedDetailsData data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            Stopwatch timer = new Stopwatch();
            timer.Start();
            int nodeID = data.NodeID;
            IEnumerable<NetFlowDetailRow> flows;

            // Data is written only for an interval newer than the last one collapsed for this
            // node; an equal or older interval is dropped and logged.
            if (data.Interval > CollapseLevel1.GetLastIntervalCollapsed(nodeID))
            {
                flows = PrepareFlowsForFlush(nodeID, data.DetailsData);
            }
            else
            {
                flows = null;
                _log.InfoFormat("Cached data object for node [{0}] and interval [{1}] was dropped, because its detail table where already collapsed.",
                                nodeID, data.Interval);
            }

            // flows is null when the interval was stale, the details were empty, or the limiter
            // dropped everything; only the timing log runs then.
            if (flows != null)
            {
                // The insert runs between FireBeginFlush and FireFinishFlush while data.SyncRoot
                // is held, so any code that also locks SyncRoot waits for the flush.
                lock (data.SyncRoot)
                {
                    data.FireBeginFlush();
                    InsertFlows(nodeID, data.Interval, flows);
                    data.FireFinishFlush();
                }
                // Only flows that survived the limiter update the IP address cache, with both
                // their source and destination addresses.
                foreach (NetFlowDetailRow row in flows)
                {
                    AppContext.ReceiverAppObject.IPAddressCacheInstance.Update(row.SourceIPSort);
                    AppContext.ReceiverAppObject.IPAddressCacheInstance.Update(row.DestIPSort);
                }

                // Settings flags can turn off each search table independently; top-XX aggregation
                // is opt-in.
                if (!Settings.DisableSearchByAddress)
                    FlushSearchByAddresses(flows);
                if (!Settings.DisableSearchByPort)
                    FlushSearchByPorts(flows);

                if (Settings.TopXXAggregationEnabled)
                {
                    _topXXEntitiesCacheManager.AddData(nodeID, flows);
                }
            }
            timer.Stop();
            if (_log.IsDebugEnabled)
                _log.DebugFormat("Done flushing for nodeid {0}: {1} ", nodeID, timer.Elapsed.TotalSeconds);
        }

        /// <summary>
        /// Returns null for empty details or a limit of 0, and the full set for a negative limit.
        /// Otherwise it returns the largest flows that together reach the limit's percentage of
        /// bytes. Rows left out are added to the "PDU Dropped: By Limiter" counter.
        /// </summary>
        internal IEnumerable<NetFlowDetailRow> PrepareFlowsForFlush(
            int nodeID,
            IDictionary<NetFlowDetailRow, NetFlowDetailRow> details)
        {
            if (details.Count == 0)
            {
                // Assume that no flow information was captured during sampling interval.
                return null;
            }

            ICollection<NetFlowDetailRow> flows = details.Values;
            // Used as a percentage of the node's bytes: 0 drops every flow, a negative value keeps
            // every flow, and a positive value keeps the heaviest flows.
            int perNode = NetflowPDULimiterManager.Instance.NodeLimitation(nodeID);
            if (_log.IsDebugEnabled)
            {
                _log.DebugFormat("Flushing data with for node[{0}] with limitation = {1}", nodeID, perNode);
            }
            if (perNode == 0)
            {
                long numberOfNodeDropped = flows.Count;
                SWPerfMonCounters.IncrementCounter("PDU Dropped: By Limiter", numberOfNodeDropped);
                return null;
            }

            if (perNode > 0)
            {
                List<NetFlowDetailRow> flowsList = new List<NetFlowDetailRow>(flows);
                // Sorts flows by descending TotalBytes so the biggest flows are kept first.
                flowsList.Sort((a, b) =>
                {
                    return (a.TotalBytes > b.TotalBytes) ? -1 : ((a.TotalBytes < b.TotalBytes) ? 1 : 0);
                });

                long totalBytesToFlush = 0;
                foreach (NetFlowDetailRow flow in flowsList)
                    totalBytesToFlush += (long)flow.TotalBytes;

                int t = 0;
                long sum = 0;

                // Takes flows until their bytes reach perNode percent of the total. With totals of
                // 1000 bytes, perNode 80 and flows of 500, 300, 150 and 50, the sum is 800 after
                // two flows, so t=2. A perNode of 100 or more keeps every flow.
                for (; ((double)sum) < 0.01 * totalBytesToFlush * perNode && t < flowsList.Count; t++)
                {
                    NetFlowDetailRow flow = flowsList[t];
                    sum += (long)flow.TotalBytes;
                }


                if (_log.IsDebugEnabled)
                {
                    // These static totals are shared by all instances and change only while debug
                    // logging is on, so they cover only that time.
                    Interlocked.Add(ref totalNumberOfFlushedFlows, t);
                    Interlocked.Add(ref totalNumberOfProcessedFlows, flowsList.Count);
                    Interlocked.Add(ref totalNumberOfFlushedBytes, sum);
                    Interlocked.Add(ref totalNumberOfProcessedBytes, totalBytesToFlush);

                    _log.DebugFormat("Flushing: {0} ({1}Mb) out of {2} ({3}Mb) rows which is ({4:0%}) of traffic.",
                                        t, sum / 1024 / 1024, flowsList.Count, totalBytesToFlush / 1024 / 1024,
                                        ((double)sum) / ((double)totalBytesToFlush));
                    _log.DebugFormat("Total flushed: {0} ({1}Mb) out of {2} ({3}Mb) rows which is ({4:0%}) of traffic.",
                                        totalNumberOfFlushedFlows, totalNumberOfFlushedBytes / 1024 / 1024,
                                        totalNumberOfProcessedFlows, totalNumberOfProcessedBytes / 1024 / 1024,
                                        ((double)totalNumberOfFlushedBytes) / ((double)totalNumberOfProcessedBytes));
                }

                // Keeps the first t flows; the rest are counted as dropped by the limiter.
                flows = flowsList.GetRange(0, t);
                long numberOfNodeProcessed = flowsList.Count - t;
                SWPerfMonCounters.IncrementCounter("PDU Dropped: By Limiter", numberOfNodeProcessed);
            }

            return flows;
        }

        /// <summary>
        /// The reader exposes rows in portions of _transactionPortion. The DAL is called once per
        /// portion until NextPortion returns false, so each call inserts one batch.
        /// </summary>
        private void InsertFlows(int nodeID, int interval, IEnumerable<NetFlowDetailRow> data)
        {
            using (EnumerableDataReader<NetFlowDetailRow> reader = new EnumerableDataReader<NetFlowDetailRow>(NetFlowDetailRowPropertyAccessor.Default, data, _transactionPortion))
            {
                do
                {
                    _netFlowDetailDAL.InsertFlows(nodeID, interval, reader);
                }
                while (reader.NextPortion());
            }
        }

        private void FlushSearchByAddresses(IEnumerable<NetFlowDetailRow> flows)
        {
            // Returns without writing anything when there are no flows.
            if (!flows.GetEnumerator().MoveNext())
            {
                return;
            }
            // The set removes duplicate address/interface pairs before the write.
            Set<SearchByAddressValue> values = new Set<SearchByAddressValue>(searchByInitializeSize);
            foreach (NetFlowDetailRow flow in flows)
            {
                values.Add(new SearchByAddressValue(flow.SourceIPSort, flow.InterfaceIDRx));
                values.Add(new SearchByAddressValue(flow.DestIPSort, flow.InterfaceIDTx));

                // When ingress and egress differ, each address is also recorded against the other
                // interface. A flow with Rx 5 and Tx 7 yields four pairs; one with both set to 5
                // yields two.
                if (flow.InterfaceIDRx != flow.InterfaceIDTx)
                {
                    values.Add(new SearchByAddressValue(flow.SourceIPSort, flow.InterfaceIDTx));
                    values.Add(new SearchByAddressValue(flow.DestIPSort, flow.InterfaceIDRx));
                }
            }

            // A static lock serializes address-table writes across all instances and threads.
            lock (AddressSync)
            {
                using (EnumerableDataReader<SearchByAddressValue> reader = new EnumerableDataReader<SearchByAddressValue>(SearchByAddressPropertyAccessor.Default, values, _transactionPortion))
                {
                    do
                    {
                        _netFlowSearchDAL.AddAddresses(reader);
                    }
                    while (reader.NextPortion());
                }

                values.Clear();
                values = null;
            }
        }

        private void FlushSearchByPorts(IEnumerable<NetFlowDetailRow> flows)
        {
            if (!flows.GetEnumerator().MoveNext())
            {
                return;
            }

            Set<SearchByPortValue> values = new Set<SearchByPortValue>(searchByInitializeSize);
            foreach (NetFlowDetailRow flow in flows)
            {
                values.Add(new SearchByPortValue(flow.SourcePort, flow.InterfaceIDRx));
                values.Add(new SearchByPortValue(flow.DestPort, flow.InterfaceIDTx));

                // Mirrors the address case: with differing interfaces, both ports are recorded
                // against both interfaces.
                if (flow.InterfaceIDRx != flow.InterfaceIDTx)
                {
                    values.Add(new SearchByPortValue(flow.DestPort, flow.InterfaceIDRx));
                    values.Add(new SearchByPortValue(flow.SourcePort, flow.InterfaceIDTx));
                }
            }

            // A separate static lock from AddressSync, so port and address writes do not block
            // each other.
            lock (PortSync)
            {
                using (EnumerableDataReader<SearchByPortValue> reader = new EnumerableDataReader<SearchByPortValue>(SearchByPortPropertyAccessor.Default, values, _transactionPortion))
                {
                    do
                    {
                        _netFlowSearchDAL.AddPorts(reader);
                    }
                    while (reader.NextPortion());
                }

                values.Clear();
                values = null;
            }
        }

        /// <summary>
        /// Shut down current workflow.
        /// </summary>
        public void ShutDown()
        {
            _topXXEntitiesCacheManager.ShutDown();
        }

        private static readonly Log _log = new Log();

        private static readonly object AddressSync = new object();

        private static readonly object PortSync = new object();

        /// <summary>
        /// Rows per database batch, read once from settings when the type is initialized.
        /// </summary>
        private static readonly int _transactionPortion = Settings.DatabaseDefaultTransactionPortion;

        private static long totalNumberOfProcessedFlows = 0;

        private static long totalNumberOfFlushedFlows = 0;

        private static long totalNumberOfProcessedBytes = 0;

        private static long totalNumberOfFlushedBytes = 0;

        /// <summary>
        /// Initial capacity for the per-flush search value sets.
        /// </summary>
        private static readonly int searchByInitializeSize = ReceiverApp.SearchByCacheInitialSize;
        private readonly INetFlowDetailDAL _netFlowDetailDAL;
        private readonly INetFlowSearchDAL _netFlowSearchDAL;
        private readonly ITopXXEntitiesDAL _topXXEntitiesDAL;
        private readonly ITopXXEntitiesCacheManager _topXXEntitiesCacheManager;
    }
}
