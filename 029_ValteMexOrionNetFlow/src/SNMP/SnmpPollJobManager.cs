/*
 * Keeps SNMP poll jobs in a Job Scheduler in step with a local record of them, one entry per node,
 * job type and engine. Each job lives in three places: the scheduler reached through a proxy from
 * the factory, the persistent store behind the DAL, and the storedJobs dictionary loaded from that
 * store. Adding or updating builds a job from the owning poller and the node's data, then updates
 * the job already tracked for that node and type or adds a new one. Removals delete from the
 * scheduler and then from both local records. Dictionary access goes through storedJobsLock, and
 * most queries and removals only consider entries whose engine matches the current engine.
 */
namespace ValteMex.Orion.NetFlow.SNMP
{
    using Node = ValteMex.Orion.Core.Common.Models.Node;
    using ValteMex.Logging;
    using ValteMex.JobEngine;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using ValteMex.Orion.Core.Jobs2;
    using System.Security.Cryptography;
    using ValteMex.Orion.Core.Common.Models;
    using ValteMex.Orion.NetFlow.JobEngineSupport;
    using ValteMex.Orion.NetFlow.DAL;
    using ValteMex.Orion.NetFlow.Interfaces;

    /// <summary>
    /// Manages SNMP poll jobs at Job Scheduler.
    /// </summary>
    internal class SnmpPollJobManager : ISnmpPollJobManager, IJobSchedulerHostProvider
    {
        #region Veriables

        private static readonly Log log = new Log();
        /// <summary>
        /// Seeded once from the clock and used only to pick each job's initial wait.
        /// </summary>
        private readonly Random randomJobSchedulerSpread;

        private IJobSchedulerFactory jobSchedulerFactory;
        private NetFlowSnmpJobsDAL snmpJobsDal;
        /// <summary>
        /// Keyed by scheduler job GUID. RefreshStoredJobs swaps in a whole new dictionary from the
        /// DAL rather than editing this one.
        /// </summary>
        private Dictionary<Guid, SnmpJobEntry> storedJobs;
        private ISnmpPoller poller;
        private INpmNodeProvider npmNodeProvider;
        private IEngineHelper engineHelper;
        #endregion Veriables

        /// <summary>
        /// Initializes a new instance of the SnmpPollJobManager class.
        /// </summary>
        /// <param name="ownerPoller">
        /// SNMP poller which owns this instance of job managger. It provides information about
        /// number of request per re-paket and some endpoint for JS.
        /// </param>
        /// <param name="engineHelper">
        /// Provides informations about current and other engines.
        /// </param>
        public SnmpPollJobManager(ISnmpPoller ownerPoller, IEngineHelper engineHelper)
            : this(ownerPoller, ServiceLocator.GetService<IJobSchedulerFactory>(), engineHelper)
        { }

        #region random stuff
        /// <summary>
        /// Guards storedJobs and the store writes made alongside it. Monitor locks are re-entrant,
        /// so the nested locks taken by helpers on the same thread do not block.
        /// </summary>
        private object storedJobsLock = new object();

        public SnmpPollJobManager(ISnmpPoller ownerPoller, IJobSchedulerFactory jobSchedulerFactory, IEngineHelper engineHelper)
        {
            poller = ownerPoller;
            this.engineHelper = engineHelper;
            this.jobSchedulerFactory = jobSchedulerFactory;
            this.engineHelper = engineHelper;

            this.snmpJobsDal = new NetFlowSnmpJobsDAL();
            this.storedJobs = new Dictionary<Guid, SnmpJobEntry>();
            npmNodeProvider = new NpmNodeProvider();

            // Casting the tick count to int keeps only its low 32 bits as the seed.
            this.randomJobSchedulerSpread = new Random((int)DateTime.Now.Ticks);

            // Loads the persisted entries so lookups and removals work before any job is scheduled
            // in this instance.
            RefreshStoredJobs();
        }

        /// <summary>
        /// Replaces the cached entries with whatever the DAL now returns; nothing from the old
        /// dictionary is carried over.
        /// </summary>
        private void RefreshStoredJobs()
        {
            log.Info("Refreshing SNMP jobs from persistent storage.");
            storedJobs = snmpJobsDal.GetAllSnmpJobInfos();
        }

        #endregion random stuff

        #region ISnmpPollJobManager implementation

        /// <summary>
        /// Scheduler new SNMP job for Job Scheduler with specified settings.
        /// </summary>
        /// <param name="nodeId">The id of node 'JS' should poll results from.</param>
        /// <param name="jobTypeId">Job type id.</param>
        /// <param name="executeIfExists">If true the action will be executed imediatelly after updating ot it's already existed.</param>
        /// <returns>Job GUID.</returns>
        public System.Guid AddOrUpdatePollJob(int nodeId, int jobTypeId, bool executeIfExists)
        {
            log.InfoFormat("Add or update job on nodeID: {0}, jobType: {1}, executeIfExists: {2}", nodeId, jobTypeId, executeIfExists);
            Node npmNode;

            // The job and node are built before the engine and SNMP checks. As a result, node
            // lookup failures and the zero-requests exception surface even when this call would
            // have returned Guid.Empty.
            ScheduledJob job = CreateScheduledJob(nodeId, jobTypeId, out npmNode);

            // For a node served by another engine, any entry this engine still holds for the node
            // and type is removed, and Guid.Empty tells the caller nothing was scheduled.
            if (npmNode.EngineID != engineHelper.CurrentEngineID)
            {
                log.InfoFormat("Can't create job for node: {0} because it's on different Engine. CurrentEngineId: {1}, Node's EngineID: {2}", nodeId, engineHelper.CurrentEngineID, npmNode.EngineID);
                if (GetJobEntryForNode(nodeId, jobTypeId) != null)
                {
                    log.InfoFormat("Node {2} has been moved to Engine {0}, removing job on current Engine {1}.", npmNode.EngineID, engineHelper.CurrentEngineID, nodeId);
                    this.RemovePollJob(jobTypeId, nodeId);
                }
                return Guid.Empty;
            }

            // The subtype check ignores case, so "snmp" and "SNMP" both pass; other nodes lose any
            // existing job and get Guid.Empty.
            if (!npmNode.ObjectSubType.Equals("SNMP", StringComparison.OrdinalIgnoreCase))
            {
                log.InfoFormat("Can't create job for node: {0} because the node isn't SNMP. Node is: {1}", nodeId, npmNode.ObjectSubType);

                lock (this.storedJobsLock)
                {
                    SnmpJobEntry entry = GetJobEntryForNode(nodeId, jobTypeId);
                    if (entry != null)
                    {
                        log.WarnFormat("Removing job: {0} for node {1}, because the node isn't SNMP.", entry.Guid, nodeId);
                        this.RemovePollJob(jobTypeId, nodeId);
                    }
                }
                return Guid.Empty;
            }

            Guid jobGuid = Guid.Empty;

            // One proxy serves both the update and the add path and is disposed by using, even
            // when the exception is rethrown.
            using (var proxy = jobSchedulerFactory.CreateProxy())
            {
                try
                {
                    lock (this.storedJobsLock)
                    {
                        // The updated flag drives a fallback. If the scheduler no longer knows the
                        // tracked GUID, the stale entry is dropped and the add branch creates a
                        // new job. For example, an entry G1 that the scheduler lost is removed
                        // from the store and dictionary, AddJob returns G2, and G2 is stored and
                        // returned.
                        bool updated = false;
                        var entry = this.GetJobEntryForNode(nodeId, jobTypeId);
                        if (entry != null)
                        {
                            try
                            {
                                log.InfoFormat(
                                    "Updating poller job for nodeId={0}, jobTypeId={1}, engine={2}, GUID={3} with initial wait: {4}, Execute: {5}.",
                                    nodeId,
                                    jobTypeId,
                                    job.Job.LegacyEngine,
                                    entry.Guid,
                                    job.InitialWait,
                                    executeIfExists);

                                // executeIfExists is passed to the scheduler, which decides
                                // whether the updated job runs right away.
                                proxy.UpdateJob(entry.Guid, job, executeIfExists);
                                updated = true;
                                jobGuid = entry.Guid;
                            }
                            catch (System.ServiceModel.FaultException<ValteMex.JobEngine.JobNotFoundFault> ex)
                            {
                                log.WarnFormat("Missing poller job for node '{0}', job type: '{1}', new one will be added. {2}", nodeId, jobTypeId, ex);
                                this.snmpJobsDal.RemoveSnmpJob(entry.Guid);
                                this.storedJobs.Remove(entry.Guid);
                            }
                        }

                        if (!updated)
                        {
                            log.InfoFormat(
                                "Adding poller job for nodeId={0}, engineId={1}, jobTypeId={2}, engine={3}.",
                                nodeId,
                                engineHelper.CurrentEngineID,
                                jobTypeId,
                                job.Job.LegacyEngine);
                            // The GUID comes from the scheduler, so the job is added there before
                            // the entry is persisted and cached under that GUID.
                            jobGuid = proxy.AddJob(job);

                            var jobInfo = new SnmpJobEntry(jobGuid, nodeId, engineHelper.CurrentEngineID, jobTypeId);
                            this.snmpJobsDal.InsertSnmpJob(jobInfo);
                            this.storedJobs.Add(jobGuid, jobInfo);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any failure in scheduling or bookkeeping is logged with node and type, then
                    // rethrown unchanged by the bare throw.
                    log.Error(string.Format("SNMP poll job scheduling failed for node with id={0} and type={1}", nodeId, jobTypeId), ex);
                    throw;
                }

            }
            return jobGuid;
        }

        /// <summary>
        /// Remove specified SNMP job from Job Scheduler.
        /// </summary>
        /// <param name="jobGuid">Job GUID.</param>
        public void RemovePollJob(Guid jobGuid)
        {
            log.InfoFormat("Removing job: '{0}'", jobGuid);

            // An empty GUID is rejected before any lookup or scheduler call.
            if (jobGuid == Guid.Empty)
            {
                throw new InvalidOperationException("JobGuid has to be valid GUID, not empty.");
            }

            SnmpJobEntry entry;
            // The lookup may reload the cache from the store. If the job is still unknown, only a
            // warning is logged and the removal below still runs against the scheduler and store.
            // If the job belongs to another engine, nothing is removed.
            if (!TryGetJobEntryIndependentlyOnEngine(jobGuid, out entry))
            {
                log.WarnFormat("RemovePoll. Job: '{0}' doesn't exist in the job list.", jobGuid);
            }
            else if (entry.EngineId != this.engineHelper.CurrentEngineID)
            {
                log.ErrorFormat("RemovePoll job: '{0}' failed because the job wasn't created for this engine. CurrentEngineID: {1}, JobEngineID: {2}", jobGuid, this.engineHelper.CurrentEngineID, entry.EngineId);
                return;
            }

            using (IJobSchedulerProxy proxy = jobSchedulerFactory.CreateProxy())
            {
                try
                {
                    lock (this.storedJobsLock)
                    {
                        // The scheduler removal comes first; if it throws, the dictionary and
                        // store keep the entry and the exception is rethrown after logging.
                        proxy.RemoveJob(jobGuid);
                        if (this.storedJobs.ContainsKey(jobGuid))
                        {
                            this.storedJobs.Remove(jobGuid);
                        }
                        this.snmpJobsDal.RemoveSnmpJob(jobGuid);
                    }
                }
                catch (Exception ex)
                {
                    log.Error(string.Format("SNMP poll job remove failed for job with GUID='{0}'", jobGuid), ex);
                    throw;
                }
            }
            log.DebugFormat("Job: '{0}' has been removed.", jobGuid);
        }

        /// <summary>
        /// Removes all jobs.
        /// </summary>
        public void RemoveAllPollJobs()
        {
            log.InfoFormat("Remove all poll jobs for engineId: {0}", this.engineHelper.CurrentEngineID);
            lock (this.storedJobsLock)
            {
                // ToArray takes a snapshot because RemovePollJobs deletes from storedJobs while
                // looping, and enumerating the live Values would fail once the dictionary changes.
                // The lock is held through all the scheduler calls.
                this.RemovePollJobs(this.storedJobs.Values.Where(j => j.EngineId == this.engineHelper.CurrentEngineID).ToArray());
            }
        }

        /// <summary>
        /// Removes all jobs with given job type.
        /// </summary>
        /// <param name="jobTypeId">job type id.</param>
        public void RemoveAllPollJobs(int jobTypeId)
        {
            lock (this.storedJobsLock)
            {
                log.InfoFormat("Remove all poll jobs for type: {0} and engineId: {1}", jobTypeId, this.engineHelper.CurrentEngineID);
                this.RemovePollJobs(
                    this.storedJobs.Values.Where(j => j.JobTypeId == jobTypeId && j.EngineId == this.engineHelper.CurrentEngineID).ToArray());
            }
        }

        /// <summary>
        /// Note the parameter order, job type before node. It removes every entry for that type and
        /// node on the current engine, and zero matches does nothing. AddOrUpdatePollJob calls this
        /// while already holding storedJobsLock.
        /// </summary>
        public void RemovePollJob(int jobTypeId, int nodeId)
        {
            lock (this.storedJobsLock)
            {
                log.InfoFormat(
                    "Remove all poll jobs for type: {0} and nodeId: {1} and engineId: {2}",
                    jobTypeId,
                    nodeId,
                    this.engineHelper.CurrentEngineID);
                this.RemovePollJobs(
                    this.storedJobs.Values.Where(j => j.JobTypeId == jobTypeId && j.NodeId == nodeId && j.EngineId == this.engineHelper.CurrentEngineID).ToArray());
            }
        }

        /// <summary>
        /// Every caller holds storedJobsLock, which also covers the dictionary removals here. The
        /// Count check skips creating a proxy when there is nothing to remove. If one removal
        /// throws, entries already handled stay removed, while the failing one and the rest remain
        /// recorded.
        /// </summary>
        private void RemovePollJobs(IEnumerable<SnmpJobEntry> jobsToRemove)
        {
            if (jobsToRemove.Count() == 0)
            {
                return;
            }

            using (IJobSchedulerProxy proxy = jobSchedulerFactory.CreateProxy())
            {
                try
                {
                    foreach (SnmpJobEntry jobEntry in jobsToRemove)
                    {
                        log.DebugFormat("Removing job: '{0}', nodeId: {1}, engineId: {2}, jobTypeId: {3}", jobEntry.Guid, jobEntry.NodeId, jobEntry.EngineId, jobEntry.JobTypeId);
                        
                        // we need to remove it from JE anyway, because when new config is loaded and we can creat it again
                        proxy.RemoveJob(jobEntry.Guid);

                        // Each entry leaves the store and the dictionary only after the scheduler
                        // removal succeeded.
                        this.snmpJobsDal.RemoveSnmpJob(jobEntry.Guid);
                        this.storedJobs.Remove(jobEntry.Guid);
                        log.DebugFormat("Job removed.");
                    }
                }
                catch (Exception ex)
                {
                    log.Error("SNMP poll jobs removal failed.", ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Finds an entry by GUID whatever its engine. On a cache miss it reloads the whole
        /// dictionary from the store once and looks again, so this call can replace storedJobs for
        /// every other user.
        /// </summary>
        public bool TryGetJobEntryIndependentlyOnEngine(Guid guid, out SnmpJobEntry jobEntry)
        {
            log.DebugFormat("Attempting to get SNMP job entry indepentently on engine for job: {0}.", guid);

            bool success;
            lock (this.storedJobsLock)
            {
                // we have to refresh stored jobs because the API nodes has different Engine Id and can be in different database
                if (!this.storedJobs.TryGetValue(guid, out jobEntry))
                {
                    this.RefreshStoredJobs();
                }
                // A hit on the first lookup leaves jobEntry set and short-circuits the second
                // lookup; otherwise the second lookup runs against the refreshed dictionary.
                success = jobEntry != null || this.storedJobs.TryGetValue(guid, out jobEntry);
            }

            // The level check skips building the debug messages; jobEntry is only read on success.
            if (log.IsDebugEnabled)
            {
                if (success)
                {
                    log.DebugFormat("Attempt to get SNMP job entry indepentently on engine for job: {0} was successful and got job with nodeId: {1} and engineId: {2}", guid, jobEntry.NodeId, jobEntry.EngineId);
                }
                else
                {
                    log.DebugFormat("Attempt to get SNMP job entry indepentently on engine for job: {0} was unsuccessful.", guid);
                }
            }
            return success;
        }

        public IEnumerable<SnmpJobEntry> GetJobsForProcessor(int jobTypeId)
        {
            IEnumerable<SnmpJobEntry> jobs;
            lock (this.storedJobsLock)
            {
                // ToArray copies the matches under the lock, so callers can enumerate the result
                // without the lock and without seeing later changes.
                jobs = this.storedJobs.Values.Where(j => j.JobTypeId == jobTypeId && j.EngineId == this.engineHelper.CurrentEngineID).ToArray();
            }
            return jobs;
        }


        /// <summary>
        /// Requesting the public key serves as a round-trip probe. Only JobSchedulerProxyException
        /// maps to false; other exceptions propagate to the caller.
        /// </summary>
        public bool CheckConnectionWithJobScheduler()
        {
            try
            {
                using (var proxy = this.jobSchedulerFactory.CreateProxy())
                {
                    proxy.GetPublicKey();
                    return true;
                }
            }
            catch (JobSchedulerProxyException)
            {
                return false;
            }
        }

        #endregion ISnmpPollJobManager implementation

        #region Helper methods

        /// <summary>
        /// Combines the poller's request description for the node and type with node data and the
        /// factory's public key. The result is a job that repeats at the description's interval and
        /// reports to the poller's endpoint.
        /// </summary>
        private ScheduledJob CreateScheduledJob(int nodeId, int jobTypeId, out Node npmNode)
        {
            log.DebugFormat("Creating scheduled job for node: {0}, jobType: {1}", nodeId, jobTypeId);

            RSA publicKey = this.jobSchedulerFactory.PublicKey;
            SnmpJobRequestDescription jobRequestDesription = this.poller.GetSnmpRequestDescriptionForNodeAndType(nodeId, jobTypeId);
            // A description without SNMP requests throws InvalidOperationException before the node
            // is even looked up.
            if (jobRequestDesription.SnmpRequests.Count() == 0)
            {
                throw new InvalidOperationException("SnmpRequests count is zero. Specify at least one SNMP request there.");
            }

            npmNode = this.npmNodeProvider.GetNode(nodeId);
            var legacyEngineName = npmNodeProvider.GetLegacyEngineName(npmNode.EngineID);

            JobDescription jobDescription = SnmpJobHelper.CreateSnmpJob(jobRequestDesription.SnmpRequests.ToList(), npmNode, legacyEngineName, publicKey);

            var job = new ScheduledJob(
                jobDescription,
                jobRequestDesription.Interval,
                this.poller.GetEndpointAddress(),
                string.Empty);

            // Random.Next excludes its upper bound: a spread of 300 gives 0 to 299 seconds, and a
            // spread of 0 always gives 0. This staggers the first run of jobs scheduled together.
            int initialWait = randomJobSchedulerSpread.Next(0, Settings.SnmpPollerJobInitialWaitSpread);

            job.InitialWait = TimeSpan.FromSeconds(initialWait);

            log.DebugFormat("Scheduled job has been created. NotificationAddr: {0}, Initial wait: {1}, frequency: {2}.", job.NotificationAddress, job.InitialWait, job.Frequency);
            return job;
        }

        /// <summary>
        /// Returns the first entry for the node and type on the current engine, or null. It locks
        /// itself, so callers may or may not already hold storedJobsLock.
        /// </summary>
        private SnmpJobEntry GetJobEntryForNode(int nodeId, int jobTypeId)
        {
            lock (this.storedJobsLock)
            {
                SnmpJobEntry entry =
                    this.storedJobs.Values.FirstOrDefault(j => j.NodeId == nodeId && j.JobTypeId == jobTypeId && j.EngineId == this.engineHelper.CurrentEngineID);
                return entry;
            }
        }

        /// <summary>
        /// A job on the current engine is local with a null host. Jobs on other engines get that
        /// engine's IP from the engine helper. Unknown GUIDs return false with local false and host
        /// null.
        /// </summary>
        public bool TryGetJobSchedulerHost(Guid jobGuid, out bool local, out string host)
        {
            log.DebugFormat("Getting Job Scheduler host for job GUID '{0}'.", jobGuid);

            SnmpJobEntry jobEntry;
            bool foundJob = this.TryGetJobEntryIndependentlyOnEngine(jobGuid, out jobEntry);
            if (foundJob)
            {
                local = (jobEntry.EngineId == this.engineHelper.CurrentEngineID);
                host = local ? null : this.engineHelper.GetEngineIp(jobEntry.EngineId);
                log.DebugFormat("Job Scheduler host for job GUID '{0}' found. Local: {1}, Host: {2}.", jobGuid, local, local ? "-" : host);
            }
            else
            {
                local = false;
                host = null;
                log.WarnFormat("Job Scheduler host for job GUID '{0}' not found.", jobGuid);
            }
            return foundJob;
        }

        #endregion Helper methods
    }
}
