/*
 * Drives CBQoS polling for nodes by relaying node add, update and remove requests to the poll job
 * manager and reacting to SNMP job events raised by the results listener. Results from a job known
 * on this engine, for a node still assigned to this engine, go to the result manager, whose
 * ResultProcessed event reports success or failure. The shared _failedNodes set records which
 * nodes are on the reduced availability poll job, and success or failure moves a node between that
 * job and the full poll job. Results from unknown jobs cause that job to be removed.
 */
using System;
using System.Linq;
using ValteMex.Logging;
using ValteMex.Orion.Core.Jobs2;
using static ValteMex.Orion.NetFlow.DAL.CBQoSDAL;
using ValteMex.Orion.NetFlow.Interfaces;
using Set = System.Collections.Generic.HashSet<int>;

namespace ValteMex.Orion.NetFlow.Cbqos
{
    /// <summary>
    /// Represents cbqos poller.
    /// </summary>
    internal class CbqosPoller : IDisposable
    {
        #region Fields

        private static readonly Log Log = new Log();

        private readonly ISnmpJobResultsListener _jobResultListener;
        private readonly IPollJobManager _pollJobManager;
        private readonly ICbqosResultManager _resultManager;
        private readonly IMonitoredNodeCache _monitoredNodeCache;
        private readonly IEngineHelper _engineHelper;

        /// <summary>
        /// Node IDs currently on the reduced availability poll job; every read and write of it
        /// happens inside a lock on the set itself.
        /// </summary>
        private readonly Set _failedNodes = new Set();

        #endregion

        #region Construction

        /// <summary>
        /// Handlers are subscribed here, so the listener and result manager can call back into this
        /// object as soon as it is built; Dispose undoes each of these subscriptions.
        /// </summary>
        public CbqosPoller(ISnmpJobResultsListener jobResultListener, IPollJobManager pollJobManager, ICbqosResultManager resultManager, IMonitoredNodeCache monitoredNodeCache, IEngineHelper engineHelper)
        {
            _jobResultListener = jobResultListener;
            _pollJobManager = pollJobManager;
            _monitoredNodeCache = monitoredNodeCache;
            _engineHelper = engineHelper;
            _resultManager = resultManager;

            // subscribe to events
            _resultManager.ResultProcessed += ResultProcessed;
            _jobResultListener.SnmpJobResultsReceived += SnmpJobResultsListener_ResultsReceived;
            _jobResultListener.SnmpJobCanceled += SnmpJobResultsListener_JobCanceled;
            _jobResultListener.SnmpJobFailed += SnmpJobResultsListener_JobFailed;
        }

        #endregion

        #region Public functions

        /// <summary>
        /// Starts poller.
        /// </summary>
        public void Start()
        {
            _jobResultListener.StartListening();
        }

        /// <summary>
        /// Stops poller.
        /// </summary>
        public void Stop()
        {
            _jobResultListener.StopListening();
        }

        /// <summary>
        /// Adds new node to management of CBQoS poller and create CBQoS poll job for it.
        /// </summary>
        /// <param name="nodeId"></param>
        public void AddNode(int nodeId)
        {
            _pollJobManager.AddPollJob(nodeId);
        }

        /// <summary>
        /// Removes node from CBQoS poller and stop poll job which is polling for it.
        /// </summary>
        /// <param name="nodeId"></param>
        public void RemoveNode(int nodeId)
        {
            // The node is also dropped from the failed set, so that if it is added again its first
            // successful result is not taken as a recovery that rebuilds the job.
            _pollJobManager.RemovePollJob(nodeId);

            lock (_failedNodes)
            {
                if (_failedNodes.Contains(nodeId))
                    _failedNodes.Remove(nodeId);
            }
        }

        /// <summary>
        /// Updates node and update its poll job.
        /// </summary>
        /// <param name="nodeId"></param>
        public void UpdateNode(int nodeId)
        {
            _pollJobManager.UpdatePollJob(nodeId);
        }

        /// <summary>
        /// Updates all nodes and update their poll job.
        /// </summary>
        public void UpdateNodes()
        {
            _pollJobManager.UpdateAllPollJobs();
        }

        /// <summary>
        /// Verifies whether CBQoS poller is already monitoring given node.
        /// </summary>
        /// <param name="nodeId"></param>
        /// <returns>True if node with given id is already in CBQoS poller and poll job for it is created, otherwise false.</returns>
        public bool IsNodeMonitored(int nodeId)
        {
            return _pollJobManager.ContainsPollJobForNode(nodeId);
        }

        #endregion

        #region Event handling

        private void SnmpJobResultsListener_ResultsReceived(Guid jobGuid, DateTime lastExecution, SnmpJobResults snmpResults)
        {
            Log.DebugFormat("Received SNMP results with CBQoS data, job GUID={0}.", jobGuid);

            PollerJob pollJob;
            // Only jobs found on the current engine are processed; any other GUID is treated as an
            // unknown job and removed.
            if (_pollJobManager.TryGetPollJobOnCurrentEngine(jobGuid, out pollJob))
            {
                // A job can still exist on this engine after its node moved elsewhere, so results
                // for such nodes are skipped rather than stored.
                if (IsNodeAssignedToCurrentEngine(pollJob.NodeID))
                    ProcessResults(pollJob.NodeID, jobGuid, snmpResults);
            }
            else
            {
                UnknownJobResultReceived(jobGuid);
            }
        }

        /// <summary>
        /// A canceled job counts as a failed response, so the node can be switched to the
        /// availability poll job.
        /// </summary>
        private void SnmpJobResultsListener_JobCanceled(Guid jobGuid, DateTime lastExecution)
        {
            Log.WarnFormat("CBQoS SNMP job canceled, GUID={0}", jobGuid);

            PollerJob pollJob;
            if (_pollJobManager.TryGetPollJobOnCurrentEngine(jobGuid, out pollJob))
            {
                if (IsNodeAssignedToCurrentEngine(pollJob.NodeID))
                    HandleIncorrectResponse(pollJob.NodeID);
            }
            else
            {
                UnknownJobResultReceived(jobGuid);
            }
        }

        /// <summary>
        /// Handled the same way as a cancellation: the error message is only logged and the node
        /// goes through HandleIncorrectResponse.
        /// </summary>
        private void SnmpJobResultsListener_JobFailed(Guid jobGuid, DateTime lastExecution, string errorMessage)
        {
            Log.WarnFormat("CBQoS SNMP job failed, GUID={0}. {1}", jobGuid, errorMessage);

            PollerJob pollJob;
            if (_pollJobManager.TryGetPollJobOnCurrentEngine(jobGuid, out pollJob))
            {
                if (IsNodeAssignedToCurrentEngine(pollJob.NodeID))
                    HandleIncorrectResponse(pollJob.NodeID);
            }
            else
            {
                UnknownJobResultReceived(jobGuid);
            }
        }

        /// <summary>
        /// Returns false, with a warning, when the node is missing from the monitored node cache or
        /// the cache maps it to an engine other than CurrentEngineID.
        /// </summary>
        private bool IsNodeAssignedToCurrentEngine(int nodeId)
        {
            int engineId;
            if (!_monitoredNodeCache.TryGetNodeEngineID(nodeId, out engineId) || _engineHelper.CurrentEngineID != engineId)
            {
                Log.WarnFormat("Received job result from job which shouldn't be scheduled on current engine anymore, NodeID={0}. Skipping.", nodeId);
                return false;
            }

            return true;
        }

        private void ProcessResults(int nodeId, Guid jobGuid, SnmpJobResults results)
        {
            Log.DebugFormat("Processing results for CBQoS job with Node (Id={0}).", nodeId);

            // Results are handed over here; success or failure comes back later through the
            // ResultProcessed event rather than from this call.
            _resultManager.AddResult(nodeId, results);
        }

        /// <summary>
        /// Callback from the result manager that closes the loop begun in ProcessResults.
        /// </summary>
        private void ResultProcessed(int nodeId, bool success)
        {
            if (success) HandleCorrectResponse(nodeId);
            else HandleIncorrectResponse(nodeId);
        }

        /// <summary>
        /// A success only changes the poll job when the node was in the failed set; for a node
        /// already on the full job this just logs.
        /// </summary>
        private void HandleCorrectResponse(int nodeId)
        {
            Log.DebugFormat("CBQoS job for Node (Id={0}) responded successfully.", nodeId);

            var changeSearch = false;
            lock (_failedNodes)
            {
                if (_failedNodes.Contains(nodeId))
                {
                    changeSearch = true;
                    _failedNodes.Remove(nodeId);
                }
            }

            if (changeSearch)
            {
                Log.WarnFormat("Node (Id={0}) responded with CBQoS index data, now change job to poll all CBQoS data.", nodeId);
                // Rebuilds the node's regular poll job to replace the availability-only job set up
                // on failure.
                _pollJobManager.UpdatePollJob(nodeId);
            }
        }

        /// <summary>
        /// Only the first failure in a row changes anything: the node joins the failed set and its
        /// job becomes the availability job, while later failures just log because the node is
        /// already in the set.
        /// </summary>
        private void HandleIncorrectResponse(int nodeId)
        {
            Log.DebugFormat("CBQoS job for Node (Id={0}) responded unsuccessfully.", nodeId);

            bool changeSearch;
            lock (_failedNodes)
            {
                // The test and the Add happen under the same lock, so exactly one caller sees
                // changeSearch as true for a given run of failures.
                changeSearch = !_failedNodes.Contains(nodeId);
                if (changeSearch) _failedNodes.Add(nodeId);
            }

            Log.InfoFormat("Node (Id={0}) is not CBQoS capable or didn't respond with correct data..", nodeId);
            if (changeSearch)
            {
                Log.WarnFormat("CBQoS poller will now only poll this device (Id={0}) for CBQoS index data.", nodeId);
                _pollJobManager.UpdateAvailabilityPollJob(nodeId);
            }
        }

        private void UnknownJobResultReceived(Guid jobGuid)
        {
            Log.WarnFormat("Received SNMP results from unknown job, removing. (GUID='{0}')", jobGuid);

            // Removes the job by GUID, because no node ID is known for it.
            _pollJobManager.RemovePollJob(jobGuid);
        }

        #endregion

        #region IDisposable implementation

        /// <summary>
        /// <see cref="System.IDisposable.Dispose"/>
        /// </summary>
        public void Dispose()
        {
            // unsubscribe events

            _resultManager.ResultProcessed -= ResultProcessed;
            // Handlers are detached before the listener is stopped and disposed, so no callbacks
            // reach this object during shutdown.
            _jobResultListener.SnmpJobResultsReceived -= SnmpJobResultsListener_ResultsReceived;
            _jobResultListener.SnmpJobCanceled -= SnmpJobResultsListener_JobCanceled;
            _jobResultListener.SnmpJobFailed -= SnmpJobResultsListener_JobFailed;

            Stop();

            _jobResultListener.Dispose();
        }

        #endregion
    }
}
