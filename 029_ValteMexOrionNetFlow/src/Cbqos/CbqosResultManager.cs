/*
 * Takes CBQoS job results, processes them one at a time on a thread pool group with a single
 * worker, and raises ResultProcessed with the node id and whether processing succeeded. An
 * availability result is judged only by whether CBQoS is supported. Any other result is parsed and
 * passed to a node processor, which is created and initialised the first time each node needs one.
 */
using System;
using System.Collections.Generic;
using ValteMex.Logging;
using ValteMex.Orion.Core.Jobs2;
using ValteMex.Orion.NetFlow.CBQoS.Parser;
using ValteMex.Orion.NetFlow.CBQoS.Processing.NodeProcessor;
using ValteMex.Orion.NetFlow.Interfaces;

namespace ValteMex.Orion.NetFlow.Cbqos
{
    /// <summary>
    /// Parses CBQoS job results on the thread pool, one result at a time, and stores them through a
    /// node processor kept per node.
    /// </summary>
    internal class CbqosResultManager : ICbqosResultManager
    {
        private static readonly Log Log = new Log();

        private readonly QosSnmpResultParser _parser;
        private readonly IMonitoredNodeCache _monitoredNodeCache;
        private readonly Amib.Threading.IWorkItemsGroup _workItemsGroup;
        /// <summary>
        /// This dictionary has no lock: only ProcessResult reaches it, and the work group runs one
        /// item at a time.
        /// </summary>
        private readonly Dictionary<int, ICbqosNodeProcessor> _nodeProcessors = new Dictionary<int, ICbqosNodeProcessor>();

        public CbqosResultManager(QosSnmpResultParser parser, IMonitoredNodeCache monitoredNodeCache, ISmartThreadPool smartThreadPool)
        {
            _parser = parser;
            _monitoredNodeCache = monitoredNodeCache;
            // A concurrency of 1 keeps results in queue order and never processes two at once.
            _workItemsGroup = smartThreadPool.CreateWorkItemsGroup(1);
        }

        public event Action<int, bool> ResultProcessed;

        public void AddResult(int nodeId, SnmpJobResults results)
        {
            _workItemsGroup.QueueWorkItem(new Amib.Threading.Action<int, SnmpJobResults>(ProcessResult), nodeId, results);
        }

        private void ProcessResult(int nodeId, SnmpJobResults results)
        {
            bool success;
            try
            {
                // An availability job carries index data only: it succeeds when the node answers it.
                if (_parser.IsAvailabilityJob(results))
                {
                    success = _parser.IsCbqosSupported(results);
                }
                else
                {
                    QosResult result = _parser.BuildResult(nodeId, results);
                    // A null parsed result counts as a failure, and no node processor is created
                    // for it.
                    success = result != null && GetNodeProcessor(nodeId).ProcessResults(result);
                }
            }
            catch (Exception ex)
            {
                Log.Error(string.Format("Processing of CBQoS results for NodeID: {0} failed.", nodeId), ex);
                success = false;
            }

            // Copying the handler to a local stops a subscriber removed after the null check from
            // causing a call through null.
            var handler = ResultProcessed;
            if (handler != null)
                handler(nodeId, success);
        }

        private ICbqosNodeProcessor GetNodeProcessor(int nodeId)
        {
            ICbqosNodeProcessor processor;
            if (!_nodeProcessors.TryGetValue(nodeId, out processor))
            {
                // Init runs before the processor is cached, so if Init throws, nothing is stored
                // and the node's next result tries again.
                processor = new CbqosNodeProcessor(nodeId, _monitoredNodeCache);
                processor.Init();
                _nodeProcessors.Add(nodeId, processor);
            }
            return processor;
        }
    }
}
