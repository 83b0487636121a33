/*
 * Sets up CBQoS polling and keeps the poller's node list matched to the cache. Init builds a job
 * results listener (a file replayer or live job events), a poll job manager, a result manager and
 * a poller that ties them together. It then starts the poller and a watcher over it, schedules
 * SyncNodes and runs it once straight away. SyncNodes compares the cache's CBQoS node ids with the
 * ids it saw last time and adds or removes poller nodes to match. Dispose stops the parts,
 * starting with the scheduled sync.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Logging;
using ValteMex.Orion.NetFlow.CBQoS.Parser;
using ValteMex.Orion.NetFlow.DAL;
using ValteMex.Orion.NetFlow.Interfaces;
using ValteMex.Orion.NetFlow.JobEngineSupport;
using ValteMex.Orion.NetFlow.SNMP;

namespace ValteMex.Orion.NetFlow.Cbqos
{
    /// <summary>
    /// Builds the CBQoS poller (job results listener, poll job manager, result manager, job watcher)
    /// and keeps its nodes in step with the CBQoS monitored nodes of the cache.
    /// </summary>
    internal class CbqosController : IDisposable
    {
        private static readonly Log Log = new Log();

        private readonly Scheduler _scheduler;
        private readonly IMonitoredNodeCache _monitoredNodeCache;
        private readonly ISmartThreadPool _smartThreadPool;
        private readonly IEngineHelper _engineHelper;
        /// <summary>
        /// Holds the node ids seen at the last sync, and is also the lock that keeps two SyncNodes
        /// runs from interleaving.
        /// </summary>
        private readonly HashSet<int> _nodes = new HashSet<int>();
        private CbqosPoller _poller;
        private CbqosPollerJobWatcher _jobWatcher;
        private ScheduledTask _syncTask;

        public CbqosController(Scheduler scheduler, IMonitoredNodeCache monitoredNodeCache, ISmartThreadPool smartThreadPool, IEngineHelper engineHelper)
        {
            _scheduler = scheduler;
            _monitoredNodeCache = monitoredNodeCache;
            _smartThreadPool = smartThreadPool;
            _engineHelper = engineHelper;
        }

        public void Init()
        {
            Log.Info("CBQoS poller init started.");
            var serializer = new SnmpJobResultsFileSerializer();
            PollingJobsEventsCbqosV2 jobEvents = null;
            // Only the live branch assigns jobEvents, so in replay mode it stays null and the host
            // provider step below is skipped.
            ISnmpJobResultsListener listener = Settings.CBQoSUseReplayFromFile
                ? (ISnmpJobResultsListener)new PollJobResultsReplayer(serializer, TimeSpan.FromSeconds(Settings.CBQoSNTAPollInterval))
                : jobEvents = new PollingJobsEventsCbqosV2(serializer);

            // The job factory and the result parser get the same request set.
            var requests = new SnmpCbqosRequests();
            var pollJobManager = new PollJobManager(ServiceLocator.GetService<IJobSchedulerFactory>(),
                new CbqosPollJobFactory(listener, requests, new NpmNodeProvider()), new CBQoSDAL(), _engineHelper);
            if (jobEvents != null)
                jobEvents.SetJobSchedulerHostProvider(pollJobManager);

            var resultManager = new CbqosResultManager(new QosSnmpResultParser(requests), _monitoredNodeCache, _smartThreadPool);
            _poller = new CbqosPoller(listener, pollJobManager, resultManager, _monitoredNodeCache, _engineHelper);
            _jobWatcher = new CbqosPollerJobWatcher(_poller);

            // The sync is scheduled only after the poller exists and has started, because
            // SyncNodes calls into _poller.
            _poller.Start();
            _jobWatcher.Start();
            _syncTask = new ScheduledTask("SyncCbqosPolledNodes", SyncNodes, null, TimeSpan.FromSeconds(Settings.CbqosPollerChangeWatchInterval));
            _scheduler.Add(_syncTask);
            // A first sync runs at once, so nodes are polled without waiting one watch interval.
            SyncNodes(null);
        }

        /// <summary>
        /// Adds a poll job for each newly CBQoS monitored node and removes the jobs of nodes no longer monitored.
        /// </summary>
        private void SyncNodes(object state)
        {
            var current = new HashSet<int>(_monitoredNodeCache.GetAllCbqosMonitoredNodeIds());
            lock (_nodes)
            {
                // Example: with _nodes {1, 2} and the cache at {2, 3}, node 3 is added unless the
                // poller already monitors it, node 1 is removed, and _nodes becomes {2, 3}.
                foreach (var nodeId in current.Where(id => !_nodes.Contains(id)))
                {
                    if (!_poller.IsNodeMonitored(nodeId))
                        _poller.AddNode(nodeId);
                }
                foreach (var nodeId in _nodes.Where(id => !current.Contains(id)))
                {
                    _poller.RemoveNode(nodeId);
                }
                _nodes.Clear();
                _nodes.UnionWith(current);
            }
        }

        public void Dispose()
        {
            // The sync task is removed first so a scheduled sync cannot reach a disposed poller;
            // the null checks let Dispose run before Init or after a partly finished one.
            if (_syncTask != null)
                _scheduler.Remove(_syncTask);
            if (_jobWatcher != null)
                _jobWatcher.Stop();
            if (_poller != null)
                _poller.Dispose();
        }
    }
}
