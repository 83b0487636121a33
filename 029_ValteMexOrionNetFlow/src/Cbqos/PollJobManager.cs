/*
 * Keeps the job scheduler's CBQoS polling jobs in step with a database record of which job GUID
 * polls which node on the current engine. The constructor loads that record into a GUID-keyed
 * dictionary, and the add, update and remove operations use it to find a node's job. Each
 * operation opens its own scheduler proxy and then adjusts the database and the dictionary to
 * match. Jobs are built by the poll job factory, which also returns the node so that its engine
 * and SNMP type can be checked before scheduling. A GUID lookup that misses reloads the dictionary
 * from the database, and that lookup also decides whether a job's scheduler is local.
 */
using System;
using System.Linq;
using System.ServiceModel;
using ValteMex.Logging;
using ValteMex.Orion.NetFlow.DAL;
using ValteMex.Orion.NetFlow.Interfaces;
using ValteMex.JobEngine;
using ValteMex.Orion.NetFlow.JobEngineSupport;

namespace ValteMex.Orion.NetFlow.Cbqos
{
    internal class PollJobManager : IPollJobManager, ValteMex.Orion.NetFlow.JobEngineSupport.IJobSchedulerHostProvider
    {
        private static readonly Log Log = new Log();
        private readonly IJobSchedulerFactory _jobSchedulerFactory;
        private readonly ICbqosPollJobFactory _pollJobFactory;
        private readonly ICbqosDAL _cbqosDAL;
        /// <summary>
        /// Keyed by job GUID; a node's job is found by scanning the values for its NodeID. It is
        /// not readonly because RefreshPollJobs replaces it wholesale.
        /// </summary>
        private System.Collections.Generic.Dictionary<Guid, CBQoSDAL.PollerJob> _pollerJobs;
        private readonly IEngineHelper _engineHelper;

        public PollJobManager(IJobSchedulerFactory jobSchedulerFactory,
            ICbqosPollJobFactory pollJobFactory,
            ICbqosDAL cbqosDAL,
            IEngineHelper engineHelper)
        {
            _engineHelper = engineHelper;
            _jobSchedulerFactory = jobSchedulerFactory;
            _pollJobFactory = pollJobFactory;
            _cbqosDAL = cbqosDAL;

            _pollerJobs = new System.Collections.Generic.Dictionary<Guid, CBQoSDAL.PollerJob>();
            // Loading here lets a newly built manager act on existing jobs at once, which
            // CbqosPollJobsRemover relies on.
            RefreshPollJobs();
        }

        private void RefreshPollJobs()
        {
            Log.InfoFormat("Refreshing CBQoS jobs on current poller (EngineID={0}) from persistent storage.", _engineHelper.CurrentEngineID);
            // Replaces the whole dictionary with the jobs stored for this engine rather than
            // merging into it.
            _pollerJobs = _cbqosDAL.GetAllPollJobs(_engineHelper.CurrentEngineID);
        }

        public Guid AddPollJob(int nodeId)
        {
            return AddPollJob(nodeId, false);
        }

        /// <summary>
        /// Returns the GUID of the job that was updated or added, or Guid.Empty when the node
        /// belongs to another engine or isn't SNMP. The job is built before those checks because
        /// the factory is what supplies the node.
        /// </summary>
        public Guid AddPollJob(int nodeId, bool availability)
        {
            Log.InfoFormat("Add CBQoS job for NodeID={0}, Availability job type is '{1}'.", nodeId, availability);
            ValteMex.Orion.Core.Common.Models.Node npmNode;
            var scheduledJob = CreateScheduledJob(nodeId, availability, out npmNode);
            if (npmNode.EngineID != _engineHelper.CurrentEngineID)
            {
                Log.InfoFormat("Requested to create CBQoS job for node which is managed on other engine (ID={0}) that current engine (ID={1}). Skipping.", npmNode.EngineID, _engineHelper.CurrentEngineID);
                return Guid.Empty;
            }
            // A non-SNMP node can't get a job, so any job it already has on this engine is removed
            // rather than left scheduled.
            if (!npmNode.ObjectSubType.Equals("SNMP", StringComparison.OrdinalIgnoreCase))
            {
                Log.ErrorFormat("Can't create job for node: {0} because the node isn't SNMP. Node is: {1}",
                    nodeId, npmNode.ObjectSubType);

                if (GetJobEntryForNodeAndCurrentEngine(nodeId) != null)
                {
                    Log.InfoFormat("Removing CBQoS job for node {0}, because the node isn't SNMP.", nodeId);
                    RemovePollJob(nodeId);
                }
                return Guid.Empty;
            }
            Guid result = Guid.Empty;
            using (var jobScheduler = _jobSchedulerFactory.CreateProxy())
            {
                try
                {
                    var isUpdated = false;
                    // An existing job is updated in place and keeps its GUID; the database and
                    // dictionary change only when a new job is added.
                    var existingJob = GetJobEntryForNodeAndCurrentEngine(nodeId);
                    if (existingJob != null)
                    {
                        var guid = existingJob.JobID;
                        try
                        {
                            Log.InfoFormat("Updating CBQoS poller job for nodeId={0}, engine={1}, GUID={2}, availability={3}.", new object[] { nodeId, scheduledJob.Job.LegacyEngine, guid, availability});
                            jobScheduler.UpdateJob(guid, scheduledJob, false);
                            isUpdated = true;
                            result = guid;
                        }
                        catch (FaultException<JobNotFoundFault> e)
                        {
                            // The scheduler no longer knows this GUID, so the stale row and
                            // dictionary entry are dropped, and isUpdated stays false so the add
                            // branch below schedules a fresh job.
                            Log.InfoFormat("Missing CBQoS poller job for node '{0}', new one will be added. {1}", nodeId, e);
                            _cbqosDAL.RemovePollJob(nodeId, _engineHelper.CurrentEngineID);
                            _pollerJobs.Remove(guid);
                        }
                    }
                    if (!isUpdated)
                    {
                        Log.InfoFormat("Adding CBQoS poller job for nodeId={0}, engine={1}, availability={2}.", nodeId, scheduledJob.Job.LegacyEngine, availability);

                        result = jobScheduler.AddJob(scheduledJob);
                        // Stored only after AddJob returns, so the database only holds GUIDs the
                        // scheduler issued; if AddJob throws, nothing is recorded.
                        _cbqosDAL.StorePollJob(nodeId, _engineHelper.CurrentEngineID, result);
                        _pollerJobs.Add(result, new CBQoSDAL.PollerJob(nodeId, result));
                    }
                }
                catch (Exception e)
                {
                    Log.Error(
                        string.Format("CBQoS poll job scheduling failed for node with id={0}", nodeId), e);
                    throw;
                }
            }
            return result;
        }

        /// <summary>
        /// Looks up the node's GUID, removes the scheduler job and dictionary entry through the
        /// GUID overload, then deletes the database row. A node with no job on this engine is
        /// logged and left alone.
        /// </summary>
        public void RemovePollJob(int nodeId)
        {
            Guid guid = GetGuidForNodeAndCurrentEngine(nodeId);
            if (guid != Guid.Empty)
            {
                Log.InfoFormat("Removing poll job for NodeID={0}, GUID={1}.", nodeId, guid);
                RemovePollJob(guid);
                // Runs only if the scheduler removal did not throw, since the GUID overload
                // rethrows on failure.
                _cbqosDAL.RemovePollJob(nodeId, _engineHelper.CurrentEngineID);
            }
            else
            {
                Log.ErrorFormat("Requested to remove job for NodeID={0}, which is not managed by current engine (ID={1}). Doing nothing.", nodeId, _engineHelper.CurrentEngineID);
            }
        }

        public void RemovePollJob(Guid jobGuid)
        {
            // Guid.Empty is the "no job" value returned by the node lookups, so there is nothing
            // to remove.
            if (jobGuid == Guid.Empty)
            {
                return;
            }

            Log.InfoFormat("Removing CBQoS job, GUID={0}.", jobGuid);
            CBQoSDAL.PollerJob pollerJob;
            // A miss only warns and the removal is still sent to the scheduler. This overload
            // never deletes the database row; only RemovePollJob(int) does.
            if (!TryGetPollJobOnCurrentEngine(jobGuid, out pollerJob))
            {
                Log.WarnFormat("Remove CBQoS job, Job: '{0}' doesn't exist in the list of jobs managed by current engine.",
                    jobGuid);
            }

            using (var jobScheduler = _jobSchedulerFactory.CreateProxy())
            {
                try
                {
                    jobScheduler.RemoveJob(jobGuid);
                    if (_pollerJobs.ContainsKey(jobGuid))
                        _pollerJobs.Remove(jobGuid);
                }
                catch (Exception e)
                {
                    Log.Error(
                        string.Format("CBQoS poll job remove failed for job with GUID='{0}'", jobGuid), e);
                    throw;
                }
            }
        }

        /// <summary>
        /// The three update entry points differ only in how the job is built: regular, with an
        /// explicit poll interval, or as an availability job.
        /// </summary>
        public void UpdatePollJob(int nodeId)
        {
            ValteMex.Orion.Core.Common.Models.Node npmNode;
            var scheduledJob = CreateScheduledJob(nodeId, false, out npmNode);
            UpdatePollJobInternal(nodeId, scheduledJob, npmNode);
        }

        public void UpdatePollJob(int nodeId, TimeSpan pollInterval)
        {
            ValteMex.Orion.Core.Common.Models.Node npmNode;
            var scheduledJob = CreateScheduledJob(nodeId, pollInterval, out npmNode);
            UpdatePollJobInternal(nodeId, scheduledJob, npmNode);
        }

        public void UpdateAvailabilityPollJob(int nodeId)
        {
            ValteMex.Orion.Core.Common.Models.Node npmNode;
            var scheduledJob = CreateScheduledJob(nodeId, true, out npmNode);
            UpdatePollJobInternal(nodeId, scheduledJob, npmNode);
        }
        /// <summary>
        /// Updates only when this engine has a job for the node and the node is still managed here.
        /// Otherwise any job left on this engine is removed, for example after the node moved to
        /// another engine. Unlike AddPollJob, this never creates a job.
        /// </summary>
        private void UpdatePollJobInternal(int nodeId, ScheduledJob job, ValteMex.Orion.Core.Common.Models.Node npmNode)
        {
            Guid job_guid = GetGuidForNodeAndCurrentEngine(nodeId);
            if (job_guid == Guid.Empty || npmNode.EngineID != _engineHelper.CurrentEngineID)
            {
                Log.ErrorFormat("Requested to update CBQoS poll job for node which is not managed by current engine. NodeID={0}. NodeEngineId: {1}, CurrentEngineID: {2}", nodeId, npmNode.EngineID, _engineHelper.CurrentEngineID);
                if (ContainsPollJobForNode(nodeId))
                {
                    Log.InfoFormat("Update CBQoS poll job: Removing existing CBQoS poll job for node which was deleted or moved to another poller. NodeID={0}, GUID={1}.", nodeId, job_guid);
                    RemovePollJob(nodeId);
                }
                return;
            }

            Log.InfoFormat("Updating CBQoS poll job, NodeID={0}, GUID={1}.", nodeId, job_guid);
            try
            {
                using (var jobScheduler = _jobSchedulerFactory.CreateProxy())
                {
                    jobScheduler.UpdateJob(job_guid, job, false);
                }
            }
            catch (Exception e)
            {
                Log.ErrorFormat("CBQoS update poll job failed for job with GUID='{0}'. {1}", job_guid, e);
                throw;
            }
        }

        /// <summary>
        /// Rebuilds each known job through the factory and resends it under its existing GUID. An
        /// empty dictionary returns without opening a proxy. Jobs whose node now belongs to another
        /// engine are skipped, not removed. The first failure stops the loop and is rethrown.
        /// </summary>
        public void UpdateAllPollJobs()
        {
            Log.Info("Updating all CBQoS poll jobs managed by current engine.");
            if (_pollerJobs.Count == 0)
                return;

            using (var jobScheduler = _jobSchedulerFactory.CreateProxy())
            {
                try
                {
                    foreach (var pollJob in _pollerJobs.Values)
                    {
                        int nodeid = pollJob.NodeID;
                        Guid guid = pollJob.JobID;

                        ValteMex.Orion.Core.Common.Models.Node npmNode;
                        var job = CreateScheduledJob(nodeid, false, out npmNode);

                        if (npmNode.EngineID != _engineHelper.CurrentEngineID)
                        {
                            Log.ErrorFormat("Created job is on other engine (ID={0}) that current engine (ID={1}). Skipping.", npmNode.EngineID, _engineHelper.CurrentEngineID);
                            continue;
                        }

                        jobScheduler.UpdateJob(guid, job, false);
                    }
                }
                catch (Exception e)
                {
                    Log.Error("CBQoS poll jobs update failed.", e);
                    throw;
                }
            }
        }

        public void RemoveAllPollJobs()
        {
            Log.Info("Removing all CBQoS poll jobs managed by current engine.");
            if (_pollerJobs.Count == 0)
                return;
            using (var jobScheduler = _jobSchedulerFactory.CreateProxy())
            {
                try
                {
                    // Copied to an array because the loop below removes entries from the
                    // dictionary and must not enumerate it at the same time.
                    var pollJobs = _pollerJobs.Values.ToArray();
                    Log.InfoFormat("Removing {0} CBQoS poller jobs.", pollJobs.Length);
                    // All GUIDs go out in one call; if it throws, no database rows or dictionary
                    // entries are removed.
                    jobScheduler.RemoveJobs(
                        pollJobs.Select(pollJob => pollJob.JobID).ToArray());
                    foreach (var pollJob in pollJobs)
                    {
                        _cbqosDAL.RemovePollJob(pollJob.NodeID, _engineHelper.CurrentEngineID);
                        _pollerJobs.Remove(pollJob.JobID);
                    }
                }
                catch (Exception e)
                {
                    Log.Error("CBQoS poll jobs removal failed.", e);
                    throw;
                }
            }
            Log.Info("All CBQoS poll jobs managed by current engine removed.");
        }

        /// <summary>
        /// On a miss the dictionary is reloaded from the database and searched again, so a job
        /// stored since the last load is still found.
        /// </summary>
        public bool TryGetPollJobOnCurrentEngine(Guid guid, out CBQoSDAL.PollerJob pollerJob)
        {
            Log.DebugFormat("Attempting to get CBQoS poll job entry on current poller engine for job: {0}.", guid);
            if (!_pollerJobs.TryGetValue(guid, out pollerJob))
                RefreshPollJobs();

            // A non-null pollerJob means the first lookup hit, which skips the second lookup.
            var foundPollJob = pollerJob != null || _pollerJobs.TryGetValue(guid, out pollerJob);

            if (Log.IsDebugEnabled)
            {
                if (foundPollJob)
                {
                    Log.DebugFormat("Attempt to get CBQoS poll job entry on current engine for job: {0} was successful and got job with nodeId: {1}.", guid, pollerJob.NodeID);
                }
                else
                {
                    Log.DebugFormat("Attempt to get CBQoS poll job entry on current engine for job: {0} was unsuccessful.", guid);
                }
            }
            return foundPollJob;
        }

        public bool ContainsPollJobForNode(int nodeId)
        {
            Guid guid = GetGuidForNodeAndCurrentEngine(nodeId);
            return guid != Guid.Empty;
        }

        /// <summary>
        /// Both overloads pass the scheduler factory's public key to the job factory and return the
        /// node through the out parameter, which callers use for their engine checks.
        /// </summary>
        private ScheduledJob CreateScheduledJob(int nodeId, bool availability, out ValteMex.Orion.Core.Common.Models.Node npmNode)
        {
            var publicKey = _jobSchedulerFactory.PublicKey;
            if (availability)
                return _pollJobFactory.CreateAvailablityPollJob(nodeId, publicKey, out npmNode);
            else
                return _pollJobFactory.CreatePollJob(nodeId, publicKey, out npmNode);
        }

        private ScheduledJob CreateScheduledJob(int nodeId, TimeSpan pollInterval, out ValteMex.Orion.Core.Common.Models.Node npmNode)
        {
            var publicKey = _jobSchedulerFactory.PublicKey;
            return _pollJobFactory.CreatePollJob(nodeId, publicKey, pollInterval, out npmNode);
        }

        /// <summary>
        /// Returns Guid.Empty when no entry has the node, because FirstOrDefault yields the default
        /// Guid. If a node has several entries, the first in dictionary order wins.
        /// </summary>
        private Guid GetGuidForNodeAndCurrentEngine(int nodeId)
        {
            return _pollerJobs.Values
                .Where(pollerJob => pollerJob.NodeID == nodeId)
                .Select(pollerJob => pollerJob.JobID).FirstOrDefault();
        }

        /// <summary>
        /// Same scan as above, but returns the whole entry, or null when the node has none.
        /// </summary>
        private CBQoSDAL.PollerJob GetJobEntryForNodeAndCurrentEngine(int nodeId)
        {
            return _pollerJobs.Values.FirstOrDefault(jobEntry => jobEntry.NodeID == nodeId);
        }

        /// <summary>
        /// A job known to this engine is reported as local with a null host. An unknown job returns
        /// false, also with local false and a null host.
        /// </summary>
        public bool TryGetJobSchedulerHost(Guid jobGuid, out bool local, out string host)
        {
            Log.DebugFormat("Getting Job Scheduler host for job GUID '{0}'.", jobGuid);
            CBQoSDAL.PollerJob pollerJob;
            if (TryGetPollJobOnCurrentEngine(jobGuid, out pollerJob))
            {
                local = true;
                host = null;
                Log.DebugFormat("Local Job Scheduler host for job GUID '{0}' found.", jobGuid);
                return true;
            }
            local = false;
            host = null;
            Log.WarnFormat("Job Scheduler host for job GUID '{0}' not found.", jobGuid);
            return false;
        }
    }
}
