/*
 * Routes SNMP poll job events to processors, looking each one up by the job's type ID. Init checks
 * for the job scheduler and, if it cannot be reached, retries every 20 seconds. Once connected,
 * InternalInit reconciles stored jobs with the nodes monitored by this engine, then starts the
 * job-event listener and the node change notifier. Results, cancellations and failures go to the
 * enabled processor for the job's type after an engine ID check. Jobs without an entry, or whose
 * processor is disabled, are removed. Node add, change and remove events go to every enabled
 * processor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Timers;
using System.Threading;
using ValteMex.Orion.NetFlow.Interfaces;
using ValteMex.Orion.Core.Jobs2;
using ValteMex.Logging;
using ValteMex.Netflow.Common;

namespace ValteMex.Orion.NetFlow.SNMP
{
    internal partial class SnmpPoller : ISnmpPoller, IDisposable
    {
        private static readonly Log log = new Log();

        /// <summary>
        /// Keyed by ProcessorID, but GetSnmpProcessor looks processors up by job type ID, so a
        /// processor's ID doubles as the job type it serves.
        /// </summary>
        private Dictionary<int, SnmpProcessorBase> processors;
        private SnmpPollJobManager pollJobManager;
        private NodeInterfaceChangeNotifier nodeInterfaceChangeNotifier;
        /// <summary>
        /// Acts as a one-shot retry: the elapsed handler disables it, and only a failed connection
        /// check enables it again.
        /// </summary>
        private System.Timers.Timer initTimer;

        private readonly IEngineHelper engineHelper;
        private IMonitoredNodeCache monitoredNodeCache;

        public SnmpPoller(IEngineHelper engineHelper, IMonitoredNodeCache monitoredNodeCache)
        {
            this.engineHelper = engineHelper;
            processors = new Dictionary<int, SnmpProcessorBase>();
            this.monitoredNodeCache = monitoredNodeCache;

            pollJobManager = new SnmpPollJobManager(this, this.engineHelper);

            // The handlers are attached here, but listening starts only in InternalInit, after the
            // jobs have been reconciled.
            listener = new SnmpJobEventsV2(this.engineHelper, pollJobManager);            
            listener.SnmpJobResultsReceived += SnmpJobResultsListener_ResultsReceived;
            listener.SnmpJobCanceled += SnmpJobResultsListener_JobCanceled;
            listener.SnmpJobFailed += SnmpJobResultsListener_JobFailed;

            nodeInterfaceChangeNotifier = new NodeInterfaceChangeNotifier(60);
            nodeInterfaceChangeNotifier.NodeChangedOrAdded += nodeInterfaceChangeNotifier_NodeChangedOrAdded;
            nodeInterfaceChangeNotifier.NodeRemoved += nodeInterfaceChangeNotifier_NodeRemoved;

            initTimer = new System.Timers.Timer();
            // Interval is in milliseconds: 20000 gives the 20 seconds shown in the retry log
            // message (20000 / 1000).
            initTimer.Interval = 20000;
            initTimer.Elapsed += initTimer_Elapsed;
        }

        void initTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Disabled before the check, so a slow check cannot trigger a second overlapping
            // attempt.
            initTimer.Enabled = false;
            TryReachJobSchedulerAndDoInternalInit();
        }

        private void TryReachJobSchedulerAndDoInternalInit()
        {
            log.InfoFormat("Checking connection with job scheduler...");
            if (pollJobManager.CheckConnectionWithJobScheduler())
            {
                InternalInit();
            }
            else
            {
                log.WarnFormat("Connection with job scheduler isn't estabilished, waiting {0} seconds for next try ...",
                    initTimer.Interval/1000);
                initTimer.Enabled = true;
            }
        }

        public ISnmpPollJobManager PollJobManager
        {
            get
            {
                return pollJobManager;
            }
        }

        public string GetEndpointAddress()
        {
            return listener.GetEndpointAddress();
        }

        public void Init()
        {
            log.Info("SNMP Poller init started.");
            TryReachJobSchedulerAndDoInternalInit();
        }

        /// <summary>
        /// Runs once per successful connection and walks only the processors registered at that
        /// time.
        /// </summary>
        private void InternalInit()
        {
            log.Info("SNMP Poller internal init started.");
            var currentNodeIds = GetMonitoredNodedIds();
            int processorsEnabledCount = 0;
            // For enabled processors, jobs the processor does not recreate itself are
            // re-submitted, and jobs for nodes no longer monitored here are dropped. For disabled
            // processors, all of that processor's jobs are removed.
            foreach (var processor in processors.Values)
            {
                if (processor.Enabled)
                {
                    processorsEnabledCount++;
                    foreach (var job in pollJobManager.GetJobsForProcessor(processor.ProcessorID))
                    {
                        if (!processor.ProcessorHandlesJobsRecreation)
                        {
                            pollJobManager.AddOrUpdatePollJob(job.NodeId, job.JobTypeId, false);
                        }

                        // currentNodeIds is a List, so each Contains is a linear scan over the
                        // monitored nodes.
                        if(!currentNodeIds.Contains(job.NodeId))
                        {
                            // The processor is told about the removal before the job is deleted.
                            processor.NodeRemoved(job.NodeId);
                            pollJobManager.RemovePollJob(job.Guid);
                        }
                    }
                }
                else
                {
                    pollJobManager.RemoveAllPollJobs(processor.ProcessorID);
                }
            }

            listener.StartListening();
            nodeInterfaceChangeNotifier.Start();
            log.InfoFormat("SNMP Poller has been initialized, total processors: {0}, enabled processors: {1}.",
                       processors.Count,
                       processorsEnabledCount);
        }

        public void AddProcessor(SnmpProcessorBase processorInstance)
        {
            log.DebugFormat("Adding processor: " + processorInstance.ProcessorID);
            if (processorInstance == null)
            {
                throw new ArgumentNullException("processorInstance");
            }
            
            // Dictionary.Add throws ArgumentException on a duplicate ID, so each processor ID can
            // be registered once; SetOwner runs only after a successful add.
            processors.Add(processorInstance.ProcessorID, processorInstance);
            processorInstance.SetOwner(this);
            log.DebugFormat("Processor added: " + processorInstance.ProcessorID);
        }

        public SnmpJobRequestDescription GetSnmpRequestDescriptionForNodeAndType(int nodeId, int jobTypeId)
        {
            log.DebugFormat("GetSnmpRequestDescriptionForNodeAndType nodeId={0}, jobTypeId={1}", nodeId, jobTypeId);
            // GetSnmpProcessor throws InvalidOperationException when no processor is registered
            // for jobTypeId.
            return GetSnmpProcessor(jobTypeId).GetSnmpRequestDescriptionForNode(nodeId);
        }

        public List<int> GetMonitoredNodedIds()
        {
            // The DAL fills several maps, but only the node flags and the node-to-engine map are
            // used here.
            var dal = new NetFlowSourcesDAL();
            IDictionary<int, int> dummyNodeIDToEngineID;
            IDictionary<int, bool> dummyNodes, dummyInInterfaces, dummyOutInterfaces, dummyOtherInterfaces;
            IDictionary<Tuple<int, int>, int> dummyInterfaceIdToEngineID;
            dal.GetAllMonitoredInterfaces(out dummyNodes, out dummyInInterfaces,
                out dummyOutInterfaces, out dummyOtherInterfaces, out dummyNodeIDToEngineID, out dummyInterfaceIdToEngineID);

            // Keeps nodes flagged as monitored and assigned to this engine. Example: nodes
            // {1:true, 2:false, 3:true} with engines {1:E1, 3:E2} and current engine E1 give [1].
            // The engine map is indexed directly, so a monitored node missing from it raises
            // KeyNotFoundException.
            var nodeIDs = dummyNodes
                .Where(node => node.Value) // monitored
                .Select(node => node.Key) // key is ID
                .Where(key => dummyNodeIDToEngineID[key] == engineHelper.CurrentEngineID)
                .ToList();

            // The ID list is formatted only at debug level and ends with a trailing ", ".
            if (log.IsDebugEnabled)
            {
                StringBuilder builder = new StringBuilder();
                foreach (var nodeId in nodeIDs)
                {
                    builder.AppendFormat("{0}, ", nodeId);
                }
                log.DebugFormat("Monitored node IDs: {0}", builder.ToString());
            }

            return nodeIDs;
        }

        void nodeInterfaceChangeNotifier_NodeRemoved(object sender, NodeChangedEventArgs e)
        {
            LocaleHelper.UseUICultureFromConfiguration(Thread.CurrentThread);

            log.InfoFormat("NodeId: {0} removed.", e.NodeId);
            // A processor's exception is logged so the remaining processors are still notified,
            // and that processor's poll job for the node is removed whether or not notification
            // threw.
            foreach (var processor in processors.Values.Where(p => p.Enabled))
            {
                try
                {
                    processor.NodeRemoved(e.NodeId);
                }
                catch (Exception ex)
                {
                    log.ErrorFormat("Error while notify processor: '{0}' about node {1} remove. {2}", processor.ProcessorID, e.NodeId, ex.Message);
                }

                pollJobManager.RemovePollJob(processor.ProcessorID, e.NodeId);
            }
        }

        /// <summary>
        /// Unlike removal, a change only notifies processors; job creation or update is left to
        /// them.
        /// </summary>
        private void nodeInterfaceChangeNotifier_NodeChangedOrAdded(object sender, NodeChangedEventArgs e)
        {
            LocaleHelper.UseUICultureFromConfiguration(Thread.CurrentThread);

            log.InfoFormat("NodeId: {0} changed.", e.NodeId);
            foreach (var processor in processors.Values.Where(p => p.Enabled))
            {
                try
                {
                    processor.NodeChangedOrAdded(e.NodeId);
                }
                catch (Exception ex)
                {
                    log.ErrorFormat("Error while notify processor: '{0}' about node {1} change. {2}", processor.ProcessorID, e.NodeId, ex.Message);
                }
            }
        }

        /// <summary>
        /// Fails when the node is not in the cache or its engine differs from the one recorded on
        /// the job.
        /// </summary>
        private bool MatchEngineIdOfNodeToEngineIdOfJob(SnmpJobEntry jobEntry)
        {
            int nodeEngineID;
            if (!monitoredNodeCache.TryGetNodeEngineID(jobEntry.NodeId, out nodeEngineID) || nodeEngineID != jobEntry.EngineId)
            {
                log.WarnFormat("Received job: {0} where creator's engineId {1} doesn't match with current node's engineId {2}. Skipping processing.", jobEntry.Guid, jobEntry.EngineId, nodeEngineID);
                return false;
            }
            return true;
        }

        private void SnmpJobResultsListener_ResultsReceived(Guid jobGuid, DateTime lastExecution, SnmpJobResults snmpResults)
        {
            LocaleHelper.UseUICultureFromConfiguration(Thread.CurrentThread);

            log.DebugFormat("Received SNMP results, job GUID={0}.", jobGuid);
            SnmpJobEntry jobEntry;
            // A missing entry or a disabled processor falls through to removing the job; an engine
            // mismatch returns without removing it.
            if (pollJobManager.TryGetJobEntryIndependentlyOnEngine(jobGuid, out jobEntry))
            {
                // Throws InvalidOperationException when the job's type has no registered
                // processor, and that exception leaves this handler.
                var processor = GetSnmpProcessor(jobEntry.JobTypeId);
                if (processor.Enabled)
                {
                    if (!MatchEngineIdOfNodeToEngineIdOfJob(jobEntry))
                    {
                        return;
                    }

                    processor.JobResultsReceived(jobEntry.NodeId, lastExecution, snmpResults);
                    return;
                }
            }

            UnknownJobResultReceived(jobGuid);
        }

        private void SnmpJobResultsListener_JobCanceled(Guid jobGuid, DateTime lastExecution)
        {
            LocaleHelper.UseUICultureFromConfiguration(Thread.CurrentThread);

            log.WarnFormat("SNMP job canceled, GUID={0}", jobGuid);
            SnmpJobEntry jobEntry;
            // Uses the same routing as results: an enabled processor gets the cancellation, and
            // otherwise the job is removed.
            if (pollJobManager.TryGetJobEntryIndependentlyOnEngine(jobGuid, out jobEntry))
            {
                var processor = GetSnmpProcessor(jobEntry.JobTypeId);
                if (processor.Enabled)
                {
                    if (!MatchEngineIdOfNodeToEngineIdOfJob(jobEntry))
                    {
                        return;
                    }

                    processor.JobCanceled(jobEntry.NodeId, lastExecution);
                    return;
                }
            }

            UnknownJobResultReceived(jobGuid);
        }

        private void SnmpJobResultsListener_JobFailed(Guid jobGuid, DateTime lastExecution, string errorMessage)
        {
            log.WarnFormat("SNMP job failed, GUID={0}. {1}", jobGuid, errorMessage);
            SnmpJobEntry jobEntry;
            // Uses the same routing as results, passing the scheduler's error message to the
            // processor.
            if (pollJobManager.TryGetJobEntryIndependentlyOnEngine(jobGuid, out jobEntry))
            {
                var processor = GetSnmpProcessor(jobEntry.JobTypeId);
                if (processor.Enabled)
                {
                    if (!MatchEngineIdOfNodeToEngineIdOfJob(jobEntry))
                    {
                        return;
                    }

                    processor.JobFailed(jobEntry.NodeId, lastExecution, errorMessage);
                    return;
                }
            }

            UnknownJobResultReceived(jobGuid);
        }

        /// <summary>
        /// Removes by GUID alone, so it also covers jobs with no local entry.
        /// </summary>
        private void UnknownJobResultReceived(Guid jobGuid)
        {
            LocaleHelper.UseUICultureFromConfiguration(Thread.CurrentThread);

            log.WarnFormat("Received SNMP results from uknown job, removing. (GUID='{0}')", jobGuid);
            pollJobManager.RemovePollJob(jobGuid);
        }

        private SnmpProcessorBase GetSnmpProcessor(int jobTypeId)
        {
            SnmpProcessorBase processor;
            if (processors.TryGetValue(jobTypeId, out processor))
            {
                return processor;
            }
            else
            {
                throw new InvalidOperationException(
                    string.Format("Instance for SNMP Processor with ID: '{0}' was not found.", jobTypeId));
            }
        }

        /// <summary>
        /// Stops the listener and the node change notifier; processors are left registered.
        /// </summary>
        public void Dispose()
        {
            log.Debug("Disposing poller...");
            listener.Dispose();
            nodeInterfaceChangeNotifier.Stop();
            log.Debug("Poller disposed.");
        }
    }
}
