/*
 * Sends each raw flow packet to a per-source PacketProcessingWorkflow, queued in a per-address
 * thread-pool group. Processors flush cached data through QueueFlush into a shared flush group
 * that writes to CachedDataStorage. When the flush backlog or an external request crosses a
 * threshold, every packet group is suspended, and Flush_Completed or ResumePacketProcessing
 * restarts them once the condition clears. A one-shot timer periodically asks every workflow for a
 * non-forced flush, and Shutdown ends with a forced flush. Counters of queued raw packets and
 * pending flushes drive the performance counters and a throttled log message about queue length.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Amib.Threading;
using ValteMex.Logging;
using ValteMex.Netflow.Common;
using ValteMex.NPM.Common.Models;
using ValteMex.Orion.Common;

namespace ValteMex.Orion.NetFlow.Workflow
{
    internal class NetFlowPacketWorkflowManager : INetFlowPacketWorkflowManager
    {
        public event EventHandler FlushQueueEmptyEventHandler;

        private readonly PacketFactoryHelper _packetFactory;
        private readonly IPacketProcessorFactory _processorFactory;
        private readonly BufferMemoryPoolManager _memoryPool;
        private readonly CachedDataStorage _storage;
        /// <summary>
        /// Workflows are created lazily in GetWorkFlow and are never removed. Code that iterates
        /// this dictionary copies it under its lock first.
        /// </summary>
        private readonly Dictionary<System.Net.IPAddress, PacketProcessingWorkflow> _workFlows;
        /// <summary>
        /// One work-items group per source address, so packets from one exporter share a
        /// concurrency limit of 2. Suspend and resume act on every group at once.
        /// </summary>
        private readonly Dictionary<System.Net.IPAddress, IWorkItemsGroup> _buckets;

        private readonly IWorkItemsGroup _flushItemGroup;
        private readonly SmartThreadPool _smartThreadPool;
        private readonly Timer _flushCheckTimer;

        /// <summary>
        /// Volatile because it is read on the timer callback thread and set by Shutdown.
        /// </summary>
        private volatile bool _shutdown;

        /// <summary>
        /// Number of CachedDetailsData batches queued for flushing, plus the flow records they
        /// hold. Both change only through Interlocked and feed IsTimeSuspendTime.
        /// </summary>
        private int _flushQueueSize;
        private int _flushQueueFlowCount;

        /// <summary>
        /// Suspend and resume limits from settings. A flow threshold of 0 turns that test off.
        /// </summary>
        private int _SuspendCacheSizeThreshold;
        private int _ResumeCacheSizeThreshold;
        private int _SuspendNodeMultiplicant;
        private int _SuspendFlowThreshold;
        private int _ResumeFlowThreshold;

        /// <summary>
        /// Categories that asked for suspension. Only the keys matter, and the values are always
        /// null.
        /// </summary>
        private Dictionary<string, object> _externalSuspendRequests = new Dictionary<string, object>();
        private INodeCache _nodeCache;

        /// <summary>
        /// Changed only while holding the _buckets lock, in SuspendPacketThreads and
        /// ResumePacketThreads.
        /// </summary>
        private bool _suspended;

        static readonly ValteMex.Logging.Log _log = new Logging.Log();

        private readonly object _rawPacketQueueMonitorLock = new object();
        /// <summary>
        /// Raw packets queued but not yet processed, and the state that limits how often the
        /// over-threshold message is logged. All of these fields are guarded by
        /// _rawPacketQueueMonitorLock.
        /// </summary>
        private uint _rawPacketQueueLength;
        private uint _rawPacketQueueThreshold;
        bool _rawPacketQueueLengthOverThreshold;
        TimeSpan _rawPacketQueueLogInfoDelay;
        DateTime _rawPacketQueueTimeToLogInfo = DateTime.MinValue;
        bool _rawPacketQueueMessageLogged;

        public NetFlowPacketWorkflowManager(PacketFactoryHelper packetFactory, IPacketProcessorFactory processorFactory, BufferMemoryPoolManager memoryPool, CachedDataStorage storage, SmartThreadPool smartThreadPool, INodeCache nodeCache)
        {
            _packetFactory = packetFactory;
            _processorFactory = processorFactory;
            _memoryPool = memoryPool;
            _storage = storage;
            _nodeCache = nodeCache;

            _SuspendCacheSizeThreshold = Settings.GetInt("workflowmgr", "suspCacheSize", 20);
            _ResumeCacheSizeThreshold = Settings.GetInt("workflowmgr", "resumeCacheSize", 16);
            _SuspendNodeMultiplicant = Settings.GetInt("workflowmgr", "nodeMult", 2);
            _SuspendFlowThreshold = Settings.GetInt("workflowmgr", "suspFlowCnt", 0);
            _ResumeFlowThreshold = Settings.GetInt("workflowmgr", "resumeFlowCnt", 0);

            _buckets = new Dictionary<System.Net.IPAddress, IWorkItemsGroup>(10);
            _workFlows = new Dictionary<System.Net.IPAddress, PacketProcessingWorkflow>();

            // A due time of 20 seconds with an infinite period makes this a one-shot timer.
            // FlushIfNeeded re-arms it after each run, so its callbacks never overlap.
            _flushCheckTimer = new Timer(FlushIfNeeded, null,
                TimeSpan.FromSeconds(20),
                TimeSpan.FromMilliseconds(-1)
                );

            _smartThreadPool = smartThreadPool;

            _rawPacketQueueThreshold = (uint)Settings.GetInt("rawPacketQueueMonitor", "threshold", 1);
            _rawPacketQueueLogInfoDelay = TimeSpan.FromSeconds(Settings.GetInt("rawPacketQueueMonitor", "logInfoAfterSeconds", 60));



            WIGStartInfo wigInfo = new WIGStartInfo();
            wigInfo.FillStateWithArgs = true;
            // The flush group runs at most 3 storage writes at the same time, whatever the number
            // of sources.
            _flushItemGroup = _smartThreadPool.CreateWorkItemsGroup(3, wigInfo);
        }

        public void Shutdown()
        {
            // The flag is set before the timer is disposed, under the same lock that FlushIfNeeded
            // takes to re-arm it, so a callback that is already running returns without changing a
            // disposed timer.
            _shutdown = true;
            lock (_flushCheckTimer)
                _flushCheckTimer.Dispose();

            // A last non-forced pass runs on the calling thread, followed by a forced flush of
            // every workflow.
            FlushIfNeeded(null);

            // force flush for all workflows
            foreach (PacketProcessingWorkflow flow in _workFlows.Values)
                flow.FlushData(true);
        }

        private void FlushIfNeeded(object state)
        {
            // The workflows are copied under the lock so that FlushData runs without holding it,
            // and GetWorkFlow is not blocked while flushing.
            PacketProcessingWorkflow[] flowArray;
            lock (_workFlows)
            {
                flowArray = new PacketProcessingWorkflow[_workFlows.Count];
                _workFlows.Values.CopyTo(flowArray, 0);
            }

            //force flushhandler if needed
            foreach (PacketProcessingWorkflow flow in flowArray)
                flow.FlushData(false);

            if (_shutdown)
                return;

            lock (_flushCheckTimer)
            {
                if (_shutdown)
                    return;
                _flushCheckTimer.Change(
                    TimeSpan.FromSeconds(20),
                    TimeSpan.FromMilliseconds(-1)
                    );
            }
        }

        /// <summary>
        /// Returns false, without queuing anything, when no processor can be made for the source
        /// address. Otherwise the packet is queued and PacketProcessed returns its buffer to the
        /// pool afterwards.
        /// </summary>
        public bool ProcessPacket(RawFlowPacket packet)
        {
            PacketProcessingWorkflow workflow = GetWorkFlow(packet.SourceAddress);

            if (workflow == null)
                return false;

            IWorkItemsGroup bucket;
            lock (_buckets)
            {
                // The group is created on the first packet from an address and then reused.
                if (!_buckets.TryGetValue(packet.SourceAddress, out bucket))
                {
                    WIGStartInfo wigInfo = new WIGStartInfo();
                    wigInfo.FillStateWithArgs = true;
                    bucket = _smartThreadPool.CreateWorkItemsGroup(2, wigInfo);
                    bucket.Name = packet.SourceAddress.ToString();
                    _buckets.Add(packet.SourceAddress, bucket);
                }
            }

            bucket.QueueWorkItem(
                new WorkItemCallback(workflow.ProcessPacket),
                packet,
                new PostExecuteWorkItemCallback(PacketProcessed)
                );

            IncrementRawPacketQueueLengthAndLogWarningIfNecessary();
            ValteMex.Orion.Common.SWPerfMonCounters.IncrementCounter("Raw Packet Queue Length", 1);
            return true;
        }

        /// <summary>
        /// Runs after each packet work item, whether it succeeded or failed. It returns the raw
        /// buffer to the memory pool and undoes the queue-length increment made in ProcessPacket.
        /// </summary>
        private void PacketProcessed(IWorkItemResult result)
        {
            RawFlowPacket packet = (RawFlowPacket)result.State;
            _memoryPool.Checkin(packet.RawPacket);
            DecrementRawPacketQueueLength();
            ValteMex.Orion.Common.SWPerfMonCounters.DecrementCounter("Raw Packet Queue Length", 1);
        }

        private PacketProcessingWorkflow GetWorkFlow(System.Net.IPAddress address)
        {
            PacketProcessingWorkflow flow;
            Node node;
            lock (_workFlows)
            {
                // A null processor is not cached, so each later packet from that address asks the
                // factory again and is rejected again.
                if (!_workFlows.TryGetValue(address, out flow))
                {
                    NetFlowPacketProcessor processor = _processorFactory.CreatePacketProcessor(address, out node);
                    if (processor == null)
                        return null;

                    // Cached data from this processor's flushes goes through QueueFlush into the
                    // shared flush group.
                    processor.FlushHandler = new FlushDelegate(QueueFlush);
                    flow = new PacketProcessingWorkflow(address, node, _packetFactory,
                        processor, _nodeCache, node.IsPrimaryIpAddress);
                    _workFlows.Add(address, flow);
                }
            }

            return flow;
        }

        public bool IsSuspended { get { return _suspended; } }

        /// <summary>
        /// Checked in this order: any external request, then the flush batch count, then the flow
        /// count. Example with the defaults (multiplier 2, suspend 20, resume 16) and 5 workflows:
        /// processing suspends at 30 queued batches and, once suspended, stays suspended until
        /// fewer than 26 remain. The lower limit for resuming keeps the state from switching back
        /// and forth.
        /// </summary>
        private bool IsTimeSuspendTime()
        {
            if (_externalSuspendRequests.Count != 0)
                return true;

            if (_flushQueueSize >= _workFlows.Count * _SuspendNodeMultiplicant + _SuspendCacheSizeThreshold)
                return true;

            if (_SuspendFlowThreshold != 0 && _flushQueueFlowCount >= _SuspendFlowThreshold)
                return true;

            if (IsSuspended)
            {
                if (_flushQueueSize >= _workFlows.Count * _SuspendNodeMultiplicant + _ResumeCacheSizeThreshold)
                    return true;

                if (_ResumeFlowThreshold != 0 && _flushQueueFlowCount >= _ResumeFlowThreshold)
                    return true;
            }

            return false;
        }

        private void QueueFlush(CachedDetailsData data)
        {
            // The counters are raised before the suspend check and before queuing, so the new
            // batch counts toward the threshold. Flush_Completed lowers them again.
            Interlocked.Increment(ref _flushQueueSize);
            Interlocked.Add(ref _flushQueueFlowCount, data.DetailsData.Count);
            ValteMex.Orion.Common.SWPerfMonCounters.SetCounterValue("Cached Data Queue Length", _flushQueueSize);
            ValteMex.Orion.Common.SWPerfMonCounters.SetCounterValue("Cached Data Queue Flows Count", _flushQueueFlowCount);

            if (IsTimeSuspendTime())
                SuspendPacketThreads();

            _flushItemGroup.QueueWorkItem(
                Flush_Data,
                data,
                Flush_Completed);
        }

        private void ResumePacketThreads()
        {
            // The lock on _buckets covers both the flag and every group, so a suspend and a resume
            // cannot interleave across groups.
            lock (_buckets)
            {
                if (_suspended)
                {
                    _log.Debug("Packet processing was resumed");
                    _suspended = false;
                }

                foreach (KeyValuePair<System.Net.IPAddress, IWorkItemsGroup> pair in _buckets)
                {
                    pair.Value.Start();
                }

                ValteMex.Orion.Common.SWPerfMonCounters.SetCounterValue("Packet processing suspended", 0);
            }
        }

        private void SuspendPacketThreads()
        {
            lock (_buckets)
            {
                if (!_suspended)
                {
                    _log.Debug("Packet processing was suspended");
                    _suspended = true;
                }

                foreach (KeyValuePair<System.Net.IPAddress, IWorkItemsGroup> pair in _buckets)
                {
                    pair.Value.Suspend();
                }

                ValteMex.Orion.Common.SWPerfMonCounters.SetCounterValue("Packet processing suspended", 1);
            }
        }

        /// <summary>
        /// The return value has no meaning of its own. A failure from ProcessCachedData reaches
        /// Flush_Completed through the result.
        /// </summary>
        private object Flush_Data(object state)
        {
            CachedDetailsData data = (CachedDetailsData)state;
            _storage.ProcessCachedData(data);

            return true;
        }

        private void Flush_Completed(IWorkItemResult wir)
        {
            CachedDetailsData data;
            if (wir.State != null)
            {
                data = (CachedDetailsData)wir.State;
                // The batch is cleared and released only after the write, and its flow count is
                // subtracted first so the count matches what is still queued.
                Interlocked.Add(ref _flushQueueFlowCount, -data.DetailsData.Count);
                data.Clear();
                CachedDetailsData.ObjectReleased(data);
            }

            // The value returned by Decrement is used, so the empty-queue event fires on exactly
            // one completion when the count reaches 0.
            int size = Interlocked.Decrement(ref _flushQueueSize);
            ValteMex.Orion.Common.SWPerfMonCounters.SetCounterValue("Cached Data Queue Length", _flushQueueSize);
            ValteMex.Orion.Common.SWPerfMonCounters.SetCounterValue("Cached Data Queue Flows Count", _flushQueueFlowCount);
            if (size == 0)
                FireFlushQueueEmpty();

            try
            {
                // Reading Result throws a WorkItemResultException if Flush_Data failed, and this
                // is where that failure gets logged.
                object result = wir.Result;
            }
            catch (WorkItemResultException ex)
            {
                _log.Error("Error flushing data", ex.InnerException);
            }

            // The threads restart only after this batch has been removed from the counts and no
            // suspend condition still applies.
            if (IsSuspended)
            {
                if (!IsTimeSuspendTime())
                    ResumePacketThreads();
            }
        }

        /// <summary>
        /// Returns -1 when there is no live cached interval and also no queued packet to look at.
        /// In that case it converts the timestamp of the first packet still waiting in the node's
        /// bucket into an interval. The bucket is found by parsing the node's IP address.
        /// </summary>
        public int GetOldestIntervalInMemory(int nodeid)
        {
            int interval = CachedDetailsData.GetOldestLiveInterval(nodeid);

            if (interval == -1)
            {
                Node node;
                if (_nodeCache.FindNode(nodeid, out node))
                {
                    IWorkItemsGroup bucket;
                    bool exists;
                    lock (_buckets)
                        exists = _buckets.TryGetValue(System.Net.IPAddress.Parse(node.IPAddress), out bucket);

                    if (exists)
                    {
                        object data = bucket.AnalyzeFirstQueuedWorkItem(
                            state => Interval.FromDateTime(((RawFlowPacket)state).TimeStamp)
                            );

                        if (data != null)
                            interval = (int)data;
                    }
                }
            }
            return interval;
        }

        public void SuspendPacketProcessing(string category)
        {
            lock (_externalSuspendRequests)
            {
                // A repeated request for the same category is ignored. Suspension is still
                // evaluated each time.
                if (!_externalSuspendRequests.ContainsKey(category))
                {
                    _externalSuspendRequests.Add(category, null);
                    _log.InfoFormat("Packet processing was suspended: {0}", category);
                }

                if (IsTimeSuspendTime())
                    SuspendPacketThreads();
            }
        }

        public void ResumePacketProcessing(string category)
        {
            lock (_externalSuspendRequests)
            {
                // Removing a category that was never added does nothing. Threads resume only if no
                // other category or backlog limit still applies.
                if (_externalSuspendRequests.ContainsKey(category))
                {
                    _externalSuspendRequests.Remove(category);

                    _log.InfoFormat("Packet processing was resumed: {0}", category);
                }

                if (IsSuspended)
                {
                    if (!IsTimeSuspendTime())
                        ResumePacketThreads();
                }
            }
        }

        /// <summary>
        /// Fires the flush queue empty events.
        /// </summary>
        public void FireFlushQueueEmpty()
        {
            if (FlushQueueEmptyEventHandler != null)
            {
                FlushQueueEmptyEventHandler(this, new EventArgs());
            }
        }

        public void ResetNotifications()
        {
            _nodeCache.ResetNotifications();

            lock (_workFlows)
            {
                foreach (PacketProcessingWorkflow flow in _workFlows.Values)
                {
                    flow.ResetNotifications();
                }
            }
        }

        public void ResetNotificationFlagForInterfaceOnNode(string ipAddress, NodeInterfaceID interfaceID)
        {
            PacketProcessingWorkflow[] flowArray = null;
            lock (_workFlows)
            {
                flowArray = new PacketProcessingWorkflow[_workFlows.Count];
                _workFlows.Values.CopyTo(flowArray, 0);
            }

            foreach (PacketProcessingWorkflow flow in flowArray)
            {
                // Workflows are matched by the string form of their address.
                if (flow.Address.ToString() == ipAddress)
                {
                    flow.ResetNotificationFlagForInterfaceIndex(interfaceID);
                }
            }
        }

        /// <summary>
        /// Called once for each queued packet. The first time the length goes over the threshold it
        /// only starts a timer for the delay. A later packet that finds the length still over,
        /// after the delay has passed, logs the message and restarts the timer. An increment that
        /// finds the length at or below the threshold clears the state, and logs that the length is
        /// back to normal only if the over-threshold message was actually written. Example with
        /// threshold 1 and delay 60: a second queued packet starts the timer, and a packet 60
        /// seconds later, with the length still above 1, logs.
        /// </summary>
        void IncrementRawPacketQueueLengthAndLogWarningIfNecessary()
        {
            lock (_rawPacketQueueMonitorLock)
            {
                _rawPacketQueueLength++;

                DateTime now;
                if (_rawPacketQueueLength > _rawPacketQueueThreshold)
                {
                    now = DateTime.Now;
                    if (_rawPacketQueueLengthOverThreshold)
                    {
                        if (now >= _rawPacketQueueTimeToLogInfo)
                        {
                            _log.InfoFormat("Raw Packet Queue Length is over specified " +
                                "threshold ({0}) for more than last {1} seconds. Current value is {2}.",
                                _rawPacketQueueThreshold,
                                _rawPacketQueueLogInfoDelay.TotalSeconds,
                                _rawPacketQueueLength);
                            _rawPacketQueueTimeToLogInfo = now.Add(_rawPacketQueueLogInfoDelay);
                            _rawPacketQueueMessageLogged = true;
                        }
                    }
                    else
                    {
                        _rawPacketQueueLengthOverThreshold = true;
                        _rawPacketQueueTimeToLogInfo = now.Add(_rawPacketQueueLogInfoDelay);
                    }
                }
                else if (_rawPacketQueueLengthOverThreshold)
                {
                    _rawPacketQueueLengthOverThreshold = false;
                    if (_rawPacketQueueMessageLogged)
                    {
                        _rawPacketQueueMessageLogged = false;
                        _log.InfoFormat("Raw Packet Queue Length is back under specified " +
                                "threshold ({0}). Current value is {1}.",
                                _rawPacketQueueThreshold,
                                _rawPacketQueueLength);
                    }
                }
            }
        }

        /// <summary>
        /// This only lowers the count. The return to the normal state is noticed on the next
        /// increment.
        /// </summary>
        void DecrementRawPacketQueueLength()
        {
            lock (_rawPacketQueueMonitorLock)
            {
                _rawPacketQueueLength--;
            }
        }
    }
}
