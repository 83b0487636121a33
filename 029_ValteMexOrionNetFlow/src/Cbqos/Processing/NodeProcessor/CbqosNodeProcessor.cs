/*
 * Keeps one node's CBQoS configuration and counter history in memory and keeps it in step with
 * storage as polled results arrive. Init loads policy maps, class maps, policies, the latest
 * class-map values and raw stats counters from CbqosStorage, and it must run before
 * ProcessResults, which throws otherwise. Each ProcessResults call runs under one lock. It first
 * strips results for interfaces the node cache does not monitor. It then compares the device data
 * with the caches, writes the differences in a single storage transaction, and changes the cached
 * lists in place as it goes. Any failure reloads every cache through Init.
 */
using ValteMex.Logging;
using ValteMex.Orion.NetFlow.Cbqos;
using ValteMex.Orion.NetFlow.CBQoS.Model;
using ValteMex.Orion.NetFlow.CBQoS.Parser;
using ValteMex.Orion.NetFlow.CBQoS.Storage;
using ValteMex.Netflow.Common;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ValteMex.Orion.NetFlow.CBQoS.Processing.NodeProcessor
{
    internal class CbqosNodeProcessor : ICbqosNodeProcessor
    {
        #region Private Fields

        private static readonly Log log = new Log();
        private readonly int nodeId;
        private readonly IMonitoredNodeCache nodeCache;
        /// <summary>
        /// Becomes true only at the end of Init, so ProcessResults refuses to run until every cache
        /// has been loaded at least once.
        /// </summary>
        private bool initialized;

        #region Helper Fields

        /// <summary>
        /// Sentinel end date that marks a policy as still open; every open/closed test in this
        /// class compares against it with equality.
        /// </summary>
        internal static readonly DateTime OpenedPolicyEndDate = new DateTime(9999, 1, 1); // This value is hardcoded 

        #endregion

        #region Caches

        /// <summary>
        /// In-memory copies of this node's stored rows. The Get* methods below add, change and
        /// remove entries here before the storage transaction commits, and a failed transaction
        /// triggers Init to reload them.
        /// </summary>
        internal List<ClassMap> ClassMaps = new List<ClassMap>();
        internal List<PolicyMap> PolicyMaps = new List<PolicyMap>();
        internal List<Policy> Policies = new List<Policy>();
        /// <summary>
        /// Most recent class-map value per policy and stats id, including the zero and fake entries
        /// inserted by this class; GetUpdatedLastStats and the fake builders replace entries here.
        /// </summary>
        internal List<ClassMapValue> LastStats = new List<ClassMapValue>();
        /// <summary>
        /// Raw device counter values with the time each was last seen; the previous value and time
        /// feed the delta calculations.
        /// </summary>
        internal List<StatsCounter> StatsCounters = new List<StatsCounter>();

        #endregion

        /// <summary>
        /// Serialises ProcessResults calls, because processing reads and changes the shared cache
        /// lists.
        /// </summary>
        private readonly object processingLock = new object();

        #endregion

        #region Constructors

        /// <summary>
        /// Does no storage access; the caches stay empty until Init runs.
        /// </summary>
        public CbqosNodeProcessor(int nodeId, IMonitoredNodeCache nodeCache)
        {
            this.initialized = false;

            this.nodeCache = nodeCache;
            this.nodeId = nodeId;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Replaces every cache with a fresh load from storage. It is also called from the error
        /// path of ProcessResultsInternal to throw away cache changes whose transaction did not
        /// commit.
        /// </summary>
        public void Init()
        {
            using (var storage = new CbqosStorage())
            {
                ClassMaps = storage.GetClassMapsForNode(this.nodeId).ToList();
                log.InfoFormat("Retrieved {0} class maps for NodeID: {1}", ClassMaps.Count, this.nodeId);

                PolicyMaps = storage.GetPolicyMapsForNode(this.nodeId).ToList();
                log.InfoFormat("Retrieved {0} policy maps for NodeID: {1}", PolicyMaps.Count, this.nodeId);

                // Policies are loaded after the maps and receive both lists, and last stats and
                // counters are loaded after policies and receive them, so this order has to stay.
                Policies = storage.GetPoliciesForNode(this.nodeId, PolicyMaps, ClassMaps).ToList();
                log.InfoFormat("Retrieved {0} policies for NodeID: {1}", Policies.Count, this.nodeId);

                LastStats = storage.GetLatestClassMapValuesForNode(this.nodeId, Policies).ToList();
                log.InfoFormat("Retrieved {0} last stats for NodeID: {1}", LastStats.Count, this.nodeId);

                StatsCounters = storage.GetStatsCountersForNode(this.nodeId, Policies).ToList();
                log.InfoFormat("Retrieved {0} stats counters for NodeID: {1}", StatsCounters.Count, this.nodeId);
            }

            this.initialized = true;
        }

        /// <summary>
        /// Same as the two-argument overload with the last-received time update turned on.
        /// </summary>
        public bool ProcessResults(QosResult results)
        {
            return ProcessResults(results, true);
        }

        /// <summary>
        /// Checks that Init has run and that results is not null, then filters and stores the
        /// results under the lock. Returns false when storing failed and the caches were reloaded.
        /// </summary>
        public bool ProcessResults(QosResult results, bool updateLastReceivedTime)
        {
            if (!this.initialized)
            {
                throw new ApplicationException(string.Format("CBQoS node processor for NodeID: {0} needs to be initialized before processing of results", this.nodeId));
            }

            if (results == null)
            {
                throw new ArgumentNullException("results");
            }

            lock (processingLock)
            {
                // Filtering changes the results object passed in, so the caller sees the trimmed
                // configuration and counters afterwards.
                FilterUnmanagedResults(results);
                return ProcessResultsInternal(results, updateLastReceivedTime);
            }
        }

        #endregion

        #region Private Methods

        #region Results processing

        /// <summary>
        /// For each policy root on an interface that the node cache does not mark as
        /// CBQoS-monitored, removes that root's policy maps and class maps (matched by
        /// ConfigIndex), its counter entry and the root itself from the results.
        /// </summary>
        private void FilterUnmanagedResults(QosResult results)
        {
            // Where captures the PolicyRoots collection as it is now, so reassigning the property
            // inside the loop does not change the sequence being walked.
            var unmonitoredPolicyRoots = results.Configuration.PolicyRoots.Where(policyRoot => !nodeCache.IsInterfaceIndexCbqosMonitored(this.nodeId, policyRoot.InterfaceIndex));

            foreach (var unmonitoredPolicyRoot in unmonitoredPolicyRoots)
            {
                var unmonitoredInterfaceIndex = unmonitoredPolicyRoot.InterfaceIndex;
                log.WarnFormat("Removing from processing CBQoS results for NodeID: {0} and unmonitored interface index: {1}", this.nodeId, unmonitoredInterfaceIndex);

                foreach (var policyMapInstance in unmonitoredPolicyRoot.AllPolicies)
                {
                    // Works on a ToList copy and then assigns the copy back, so the collection
                    // currently exposed by the property is never changed while it is being
                    // enumerated. Every map sharing the instance's ConfigIndex is removed, even if
                    // another monitored root also uses it.
                    var policyMaps = results.Configuration.PolicyMaps.ToList();
                    var removedPolicyMaps = results.Configuration.PolicyMaps.Where(policyMap => policyMap.ConfigIndex == policyMapInstance.ConfigIndex);
                    foreach (var removePolicyMap in removedPolicyMaps)
                    {
                        policyMaps.Remove(removePolicyMap);
                    }

                    results.Configuration.PolicyMaps = policyMaps;

                    foreach (var classMapInstance in policyMapInstance.ClassMapInstances)
                    {
                        var classMaps = results.Configuration.ClassMaps.ToList();
                        var removedClassMaps = results.Configuration.ClassMaps.Where(classMap => classMap.ConfigIndex == classMapInstance.ConfigIndex);
                        foreach (var removeClassMap in removedClassMaps)
                        {
                            classMaps.Remove(removeClassMap);
                        }

                        results.Configuration.ClassMaps = classMaps;
                    }
                }

                // Drops the root's counters so that no stats are built for an unmonitored
                // interface.
                results.Counters.Remove(unmonitoredPolicyRoot);
                var policyRoots = results.Configuration.PolicyRoots.ToList();
                policyRoots.Remove(unmonitoredPolicyRoot);
                results.Configuration.PolicyRoots = policyRoots;
            }
        }

        /// <summary>
        /// Applies the device results to storage in dependency order: maps first, then the policy
        /// life cycle, then counters and stats. Each step also updates the caches that later steps
        /// read. Returns true after a commit; on any exception it logs, reloads the caches and
        /// returns false.
        /// </summary>
        private bool ProcessResultsInternal(QosResult results, bool updateLastReceivedTime)
        {
            try
            {
                using (var storage = new CbqosStorage())
                {
                    // Every write below belongs to this one transaction, so a failure partway
                    // through stores nothing from this call.
                    storage.BeginTransaction();

                    // One second-aligned timestamp is shared by all policy start and end dates,
                    // counter times and stat ranges written in this call.
                    var timestamp = GetReultsTimeStamp(results);

                    // Maps are brought up to date before policies, because GetNewPolicies looks a
                    // policy's maps up in the PolicyMaps and ClassMaps caches and skips any
                    // instance whose map is missing.
                    var updatedPolicyMaps = GetUpdatedPolicyMaps(results.Configuration.PolicyMaps);
                    if (updatedPolicyMaps.Count > 0)
                    {
                        log.DebugFormat("Updating {0} policy maps", updatedPolicyMaps.Count);
                        storage.UpdatePolicyMaps(updatedPolicyMaps);
                    }

                    var newPolicyMaps = GetNewPolicyMaps(results.Configuration.PolicyMaps);
                    if (newPolicyMaps.Count > 0)
                    {
                        log.DebugFormat("Creating {0} new policy maps", newPolicyMaps.Count);
                        storage.InsertPolicyMaps(newPolicyMaps);
                    }

                    var updatedClassMaps = GetUpdatedClassMaps(results.Configuration.ClassMaps);
                    if (updatedClassMaps.Count > 0)
                    {
                        log.DebugFormat("Updating {0} class maps", updatedClassMaps.Count);
                        storage.UpdateClassMaps(updatedClassMaps);
                    }

                    var newClassMaps = GetNewClassMaps(results.Configuration.ClassMaps);
                    if (newClassMaps.Count > 0)
                    {
                        log.DebugFormat("Creating {0} new class maps", newClassMaps.Count);
                        storage.InsertClassMaps(newClassMaps);
                    }

                    // Reopening runs before GetNewPolicies so that a reopened policy counts as
                    // open and is not created a second time.
                    var reopenedPolicies = GetReopenedPolicies(results.Configuration.PolicyRoots);
                    if (reopenedPolicies.Count > 0)
                    {
                        log.DebugFormat("Reopening {0} policies", reopenedPolicies.Count);
                        storage.UpdatePolicies(reopenedPolicies);
                    }

                    // Nested indexes are filled in before closing, because GetClosedPolicies needs
                    // an exact ObjectsIndex and ParentObjectsIndex match, and a policy that still
                    // has zeros there would otherwise be closed.
                    var updatedPolicies = GetUpdatedNestedPolicies(results.Configuration.PolicyRoots);
                    if (updatedPolicies.Count > 0)
                    {
                        log.DebugFormat("Updating nested indexes information for {0} policies", updatedPolicies.Count);
                        storage.UpdatePolicies(updatedPolicies);
                    }

                    // Open policies that the device no longer reports are given this call's
                    // timestamp as their end date.
                    var closedPolicies = GetClosedPolicies(timestamp, results.Configuration.PolicyRoots);
                    if (closedPolicies.Count > 0)
                    {
                        log.DebugFormat("Closing {0} policies", closedPolicies.Count);
                        storage.UpdatePolicies(closedPolicies);
                    }

                    var newPolicies = GetNewPolicies(timestamp, results.Configuration.PolicyRoots);
                    if (newPolicies.Count > 0)
                    {
                        log.DebugFormat("Creating {0} new policies", newPolicies.Count);
                        storage.InsertPolicies(newPolicies);
                    }

                    Dictionary<StatsCounter, Tuple<DateTime, ulong>> updatedStatsCounters;
                    // Every cached counter on a reported interface and direction is refreshed and
                    // written. Only counters whose value changed end up in updatedStatsCounters,
                    // together with their previous time and value.
                    var updatedStats = GetUpdatedStatsCounters(timestamp, results.Counters, out updatedStatsCounters);
                    if (updatedStats.Count > 0)
                    {
                        log.DebugFormat("Updating all {0} stats counters", updatedStats.Count);
                        storage.UpdateStatsCountersValue(updatedStats);
                    }

                    List<ClassMapValue> newStats;
                    // Uses the changed-counter map to extend or restart the stored last stats;
                    // newStats receives stats that start a new time range.
                    var endDateLastStats = GetUpdatedLastStats(timestamp, updatedStatsCounters, out newStats);
                    if (endDateLastStats.Count > 0)
                    {
                        log.DebugFormat("Updating end date for {0} unchanged stats", endDateLastStats.Count);
                        storage.UpdateClassMapValues(endDateLastStats);
                    }

                    if (newStats.Count > 0)
                    {
                        log.DebugFormat("Inserting new last stats for {0} changed stats", newStats.Count);
                        storage.InsertClassMapValue(newStats);
                    }

                    // Each stat whose counter changed is replaced by a fake value scaled to one
                    // polling interval, starting at this call's timestamp.
                    var changedStatsFakes = GetNewFakesForChangedStats(timestamp, GlobalSettingsDALCached.CBQoSPollingInterval, updatedStatsCounters);
                    if (changedStatsFakes.Count > 0)
                    {
                        log.DebugFormat("Updating {0} fake counters for changed stats", changedStatsFakes.Count);
                        storage.InsertClassMapValue(changedStatsFakes);
                    }

                    // Runs after the counter update, so counters created here are not treated as
                    // changed in this same call.
                    var newStatsCounters = GetNewStatsCounters(timestamp, results.Counters);
                    if (newStatsCounters.Count > 0)
                    {
                        log.DebugFormat("Creating {0} stats counters for new policies", newStatsCounters.Count);
                        storage.InsertStatsCounters(newStatsCounters);
                    }

                    // New counters get a zero-valued stat for one polling interval, giving later
                    // deltas a starting entry.
                    var newStatsFakes = GetNewStatsFakes(timestamp, GlobalSettingsDALCached.CBQoSPollingInterval, newStatsCounters);
                    if (newStatsFakes.Count > 0)
                    {
                        log.DebugFormat("Creating {0} fake counters for new stats", newStatsFakes.Count);
                        storage.InsertClassMapValue(newStatsFakes);
                    }

                    // The last-received time is written only after the commit, outside the
                    // transaction, and only when the caller asked for it.
                    storage.Commit();

                    if (updateLastReceivedTime)
                    {
                        UpdateLastReceivedTime(timestamp, results.Configuration.PolicyRoots);
                    }
                }
            }
            catch (Exception ex)
            {
                // The caches were already changed by the Get* steps, so they are reloaded from
                // storage to match what was actually committed.
                log.ErrorFormat("Error during storing of CBQoS results for NodeID: {0}", this.nodeId);
                log.Error(ex);

                log.WarnFormat("Reinitializing Node Processor for NodeID: {0}", this.nodeId);
                Init();

                return false;
            }

            return true;
        }

        /// <summary>
        /// Drops the sub-second part of the result time. For example, 12:00:05.734 has 7,340,000
        /// leftover ticks (TicksPerSecond is 10,000,000), which are subtracted to give
        /// 12:00:05.000.
        /// </summary>
        private DateTime GetReultsTimeStamp(QosResult results)
        {
            var ticks = results.Timestamp;
            return ticks.AddTicks(-(ticks.Ticks % TimeSpan.TicksPerSecond));
        }
        #endregion

        #region Prepare new information for storage

        #region Policy Maps

        /// <summary>
        /// For each reported policy map, replaces the cached info of every cached map with the same
        /// ConfigIndex whose info is not Equal to the reported one, and returns those maps for an
        /// update. Maps not yet cached are left to GetNewPolicyMaps.
        /// </summary>
        public List<PolicyMap> GetUpdatedPolicyMaps(IEnumerable<PolicyMapInfo> policyMapInfos)
        {
            var updatedPolicyMaps = new List<PolicyMap>();

            foreach (var policyMapInfo in policyMapInfos)
            {
                // ToList takes a snapshot before the loop assigns PolicyMapInfo on the matched
                // maps.
                foreach (var policyMap in PolicyMaps.Where(policyMap => policyMap.PolicyMapInfo.ConfigIndex == policyMapInfo.ConfigIndex).ToList())
                {
                    if (!policyMap.PolicyMapInfo.Equals(policyMapInfo))
                    {
                        policyMap.PolicyMapInfo = policyMapInfo;
                        updatedPolicyMaps.Add(policyMap);
                    }
                }
            }

            return updatedPolicyMaps;
        }

        /// <summary>
        /// Creates a PolicyMap for each reported info whose ConfigIndex is not in the cache and
        /// appends the new maps to the cache. The filter is checked against the cache as it was
        /// before the AddRange, so two reported infos with the same new ConfigIndex both become
        /// maps.
        /// </summary>
        public List<PolicyMap> GetNewPolicyMaps(IEnumerable<PolicyMapInfo> policyMapInfos)
        {
            var newDevicePolicyMaps = policyMapInfos.Where(policyMapInfo => !PolicyMaps.Any(policyMap => policyMap.PolicyMapInfo.ConfigIndex == policyMapInfo.ConfigIndex));
            var newPolicyMaps = new List<PolicyMap>();
            foreach (var policyMapInfo in newDevicePolicyMaps)
            {
                var policyMap = new PolicyMap(nodeId, policyMapInfo);
                newPolicyMaps.Add(policyMap);
            }

            PolicyMaps.AddRange(newPolicyMaps);

            return newPolicyMaps;
        }

        #endregion

        #region Class Maps

        /// <summary>
        /// Same as GetUpdatedPolicyMaps, for class maps: a cached map with the same ConfigIndex but
        /// unequal info takes the reported info and is returned for an update.
        /// </summary>
        private List<ClassMap> GetUpdatedClassMaps(IEnumerable<ClassMapInfo> classMapInfos)
        {
            var updatedClassMaps = new List<ClassMap>();

            foreach (var classMapInfo in classMapInfos)
            {
                foreach (var classMap in ClassMaps.Where(classMap => classMap.ClassMapInfo.ConfigIndex == classMapInfo.ConfigIndex).ToList())
                {
                    if (!classMap.ClassMapInfo.Equals(classMapInfo))
                    {
                        classMap.ClassMapInfo = classMapInfo;
                        updatedClassMaps.Add(classMap);
                    }
                }
            }

            return updatedClassMaps;
        }

        /// <summary>
        /// Creates a ClassMap for each reported info whose ConfigIndex is not cached and appends
        /// the new maps to ClassMaps, so GetNewPolicies can find them later in this call.
        /// </summary>
        private List<ClassMap> GetNewClassMaps(IEnumerable<ClassMapInfo> classMapInfos)
        {
            var newDeviceClassMaps = classMapInfos.Where(classMapInfo => !ClassMaps.Any(classMap => classMap.ClassMapInfo.ConfigIndex == classMapInfo.ConfigIndex));
            var newClassMaps = new List<ClassMap>();

            foreach (var classMapInfo in newDeviceClassMaps)
            {
                var classMap = new ClassMap(nodeId, classMapInfo);
                newClassMaps.Add(classMap);
            }

            this.ClassMaps.AddRange(newClassMaps);

            return newClassMaps;
        }
        #endregion

        #region Policies

        /// <summary>
        /// Finds cached policies that are closed but match a reported instance again, sets their
        /// end date back to the open sentinel and returns them for an update. A match needs the
        /// same resolved interface id, direction, policy map ConfigIndex and class map ConfigIndex.
        /// </summary>
        private List<Policy> GetReopenedPolicies(IEnumerable<PolicyRoot> policyRoots)
        {
            var reopenedPolicies = Policies.Where(policy => policy.EndDate != OpenedPolicyEndDate).Where(policy => 
                policyRoots.Any(policyRoot =>
                {
                    int interfaceId;
                    return nodeCache.TryGetCbqosInterfaceId(this.nodeId, policyRoot.InterfaceIndex, out interfaceId) &&
                    policy.InterfaceId == interfaceId &&
                    policy.Direction == policyRoot.Direction &&
                    policyRoot.AllPolicies.Any(devicePolicy => 
                        devicePolicy.ConfigIndex == policy.PolicyMap.PolicyMapInfo.ConfigIndex &&
                        (devicePolicy.ParentObjectsIndex == policy.ParentObjectsIndex || (policy.ParentObjectsIndex == 0)) &&
                        (devicePolicy.ClassMapInstances.Any(
                                   classMap => classMap.ConfigIndex == policy.ClassMap.ClassMapInfo.ConfigIndex &&
                                   (classMap.ObjectsIndex == policy.ObjectsIndex || ((policy.ParentObjectsIndex == 0) && policy.ObjectsIndex == 0)))));
                })).ToList();

            foreach (var policy in reopenedPolicies)
            {
                policy.EndDate = OpenedPolicyEndDate;
            }

            return reopenedPolicies;
        }
        
        /// <summary>
        /// For each reported policy root, builds an open policy starting at startDate for each
        /// class-map instance that has no open cached policy with the same interface, direction,
        /// policy map ConfigIndex, ParentObjectsIndex and class map ConfigIndex. The new policies
        /// are appended to Policies.
        /// </summary>
        private List<Policy> GetNewPolicies(DateTime startDate, IEnumerable<PolicyRoot> policyRoots)
        {
            var newPolicies = new List<Policy>();
            
            foreach (var policyRoot in policyRoots)
            {
                int interfaceId;
                if (!nodeCache.TryGetCbqosInterfaceId(this.nodeId, policyRoot.InterfaceIndex, out interfaceId))
                {
                    // The node cache cannot map this interface index to an interface id, so none
                    // of the root's policies can be keyed and the whole root is skipped.
                    log.WarnFormat("Unable to resolved InterfaceIndex {0} for NodeID {1}, skipping this policy", policyRoot.InterfaceIndex, this.nodeId);
                    continue;
                }
                var direction = policyRoot.Direction;
                var existingPolicies = Policies.Where(policy => policy.InterfaceId == interfaceId && policy.Direction == direction).ToList();

                foreach (var rootPolicy in policyRoot.AllPolicies)
                {
                    // Only open policies suppress creation; a matching closed policy that was not
                    // reopened leads to a new policy row.
                    var existingIndexPolicies = existingPolicies.Where(
                            policy => policy.PolicyMap.PolicyMapInfo.ConfigIndex == rootPolicy.ConfigIndex &&
                            policy.ParentObjectsIndex == rootPolicy.ParentObjectsIndex &&
                            policy.EndDate == OpenedPolicyEndDate).ToList();

                    foreach (var classMapInstance in rootPolicy.ClassMapInstances)
                    {
                        if (existingIndexPolicies.Any(policy => policy.ClassMap.ClassMapInfo.ConfigIndex == classMapInstance.ConfigIndex))
                        {
                            continue;
                        }

                        // The maps are taken from the caches that the map steps just extended; if
                        // either one is missing, only this instance is skipped.
                        var policyMap = PolicyMaps.FirstOrDefault(policy => policy.PolicyMapInfo.ConfigIndex == rootPolicy.ConfigIndex);
                        if (policyMap == null)
                        {
                            log.WarnFormat("Trying to add Policy for non existing Policy Map with Config Index: {0} on NodeID: {1}", rootPolicy.ConfigIndex, this.nodeId);
                            continue;
                        }

                        var classMap = ClassMaps.FirstOrDefault(existingClassMap => existingClassMap.ClassMapInfo.ConfigIndex == classMapInstance.ConfigIndex);
                        if (classMap == null)
                        {
                            log.WarnFormat("Trying to add Policy for non existing Class Map with Config Index: {0} on NodeID: {1}", classMapInstance.ConfigIndex, this.nodeId);
                            continue;
                        }

                        // The instance's ObjectsIndex and the parent's ParentObjectsIndex are
                        // stored so that later calls can match this policy exactly.
                        var newPolicy = new Policy(nodeId, interfaceId, classMapInstance.ObjectsIndex, rootPolicy.ParentObjectsIndex, policyMap, classMap, direction, startDate, OpenedPolicyEndDate);
                        newPolicies.Add(newPolicy);
                    }
                }
            }

            Policies.AddRange(newPolicies);

            return newPolicies;
        }

        /// <summary>
        /// Fills in ObjectsIndex and ParentObjectsIndex for open cached policies that still have
        /// both set to 0, taking the values from the reported instance with the same interface,
        /// direction, policy map and class map. Returns those policies for an update.
        /// </summary>
        private List<Policy> GetUpdatedNestedPolicies(IEnumerable<PolicyRoot> policyRoots)
        {
            var updatedPolicies = new List<Policy>();

            // Quick exit when no policy has a zero index; this also covers an empty cache, where
            // All is true and the list comes back empty.
            if (Policies.All(policy => (policy.ObjectsIndex != 0) && (policy.ParentObjectsIndex != 0)))
            {
                return updatedPolicies;
            }

            foreach (var policyRoot in policyRoots)
            {
                int interfaceId;
                if (!nodeCache.TryGetCbqosInterfaceId(this.nodeId, policyRoot.InterfaceIndex, out interfaceId))
                {
                    log.WarnFormat("Unable to resolved InterfaceIndex {0} for NodeID {1}, skipping this policy", policyRoot.InterfaceIndex, this.nodeId);
                    continue;
                }
                var direction = policyRoot.Direction;
                var existingPolicies = Policies.Where(policy => policy.InterfaceId == interfaceId && policy.Direction == direction && policy.EndDate == OpenedPolicyEndDate).ToList();

                foreach (var rootPolicy in policyRoot.AllPolicies)
                {
                    var existingIndexPolicies = existingPolicies.Where(policy => policy.PolicyMap.PolicyMapInfo.ConfigIndex == rootPolicy.ConfigIndex).ToList();

                    foreach (var classMapInstanceInfo in rootPolicy.ClassMapInstances)
                    {
                        var classMapPolicies = existingIndexPolicies.Where(
                            policy => policy.ClassMap.ClassMapInfo.ConfigIndex == classMapInstanceInfo.ConfigIndex
                            && policy.ObjectsIndex == 0
                            && policy.ParentObjectsIndex == 0).ToList();

                        foreach (var policy in classMapPolicies)
                        {
                            // Changes the cached policy directly, so GetClosedPolicies, which runs
                            // next, sees the filled-in indexes.
                            policy.ObjectsIndex = classMapInstanceInfo.ObjectsIndex;
                            policy.ParentObjectsIndex = rootPolicy.ParentObjectsIndex;
                            updatedPolicies.Add(policy);
                        }
                    }
                }
            }

            return updatedPolicies;
        }

        /// <summary>
        /// Closes every open cached policy that has no exact match among the reported roots, giving
        /// it endDate. Unlike reopening, the ParentObjectsIndex and ObjectsIndex must match exactly
        /// here, with no zero wildcard.
        /// </summary>
        private List<Policy> GetClosedPolicies(DateTime endDate, IEnumerable<PolicyRoot> policyRoots)
        {
            var closedPolicies = Policies.Where(policy =>
                policy.EndDate == OpenedPolicyEndDate &&
                !policyRoots.Any(policyRoot =>
                {
                    int interfaceId;
                    // When the interface index cannot be resolved, that root matches nothing, so
                    // policies reported only through that root are closed.
                    return nodeCache.TryGetCbqosInterfaceId(this.nodeId, policyRoot.InterfaceIndex, out interfaceId) &&
                    policy.InterfaceId == interfaceId &&
                    policy.Direction == policyRoot.Direction &&
                    policyRoot.AllPolicies.Any(devicePolicy =>
                        devicePolicy.ConfigIndex == policy.PolicyMap.PolicyMapInfo.ConfigIndex &&
                        devicePolicy.ParentObjectsIndex == policy.ParentObjectsIndex &&
                        devicePolicy.ClassMapInstances.Any(
                            classMap => classMap.ConfigIndex == policy.ClassMap.ClassMapInfo.ConfigIndex &&
                            classMap.ObjectsIndex == policy.ObjectsIndex));
                })).ToList();

            foreach (var policy in closedPolicies)
            {
                policy.EndDate = endDate;
            }

            return closedPolicies;
        }
        #endregion

        #region Stats Counters

        /// <summary>
        /// For each reported root, refreshes the cached counters on the same resolved interface and
        /// direction from the device counters and returns all of them for storage.
        /// updatedStatsCounters maps each counter whose value changed to its previous (time,
        /// value).
        /// </summary>
        private List<StatsCounter> GetUpdatedStatsCounters(DateTime timeStamp, IEnumerable<KeyValuePair<PolicyRoot, IEnumerable<ClassMapCounters>>> allCounters, out Dictionary<StatsCounter, Tuple<DateTime, ulong>> updatedStatsCounters)
        {
            var statsCounters = new List<StatsCounter>();
            updatedStatsCounters = new Dictionary<StatsCounter, Tuple<DateTime, ulong>>();

            foreach (var keyValuePair in allCounters)
            {
                var policyRoot = keyValuePair.Key;
                var deviceCounters = keyValuePair.Value;

                int interfaceId;
                var countersToUpdate = StatsCounters.Where(
                    statsCounter => nodeCache.TryGetCbqosInterfaceId(this.nodeId, policyRoot.InterfaceIndex, out interfaceId) &&
                    statsCounter.Policy.InterfaceId == interfaceId &&
                    statsCounter.Policy.Direction == policyRoot.Direction).ToList();

                foreach (var counter in countersToUpdate)
                {
                    // Device counters are matched only by ObjectsIndex. When several match, the
                    // last one decides the value. When none match, the value stays the same and
                    // only the timestamp moves forward.
                    var matchingDeviceCounters = deviceCounters.Where(deviceCounter => deviceCounter.ClassMapInfo.ObjectsIndex == counter.Policy.ObjectsIndex).ToList();
                    var previousValue = counter.Value;
                    var previousDate = counter.TimeStamp;

                    counter.TimeStamp = timeStamp;
                    foreach (var counters in matchingDeviceCounters)
                    {
                        // The counter's StatsId picks which device byte field it follows:
                        // pre-policy, post-policy or drop bytes. Any other id keeps its old value
                        // and logs a warning.
                        if (counter.StatsId == CbqosStatsDescription.PrePolicyByte.Id)
                        {
                            counter.Value = counters.PrePolicyByte;
                        }
                        else if (counter.StatsId == CbqosStatsDescription.PostPolicyByte.Id)
                        {
                            counter.Value = counters.PostPolicyByte;
                        }
                        else if (counter.StatsId == CbqosStatsDescription.DropByte.Id)
                        {
                            counter.Value = counters.DropByte;
                        }
                        else
                        {
                            log.WarnFormat("Stats counter has unknown stats id: {0} for NodeID: {1}", counter.StatsId, this.nodeId);
                        }
                    }

                    statsCounters.Add(counter);

                    // For example, a counter seen at 10:00:00 as 1000 that now reads 1500 is
                    // stored with the key (10:00:00, 1000); a counter whose value did not change
                    // is left out.
                    if (counter.Value != previousValue)
                    {
                        updatedStatsCounters[counter] = Tuple.Create(previousDate, previousValue);
                    }
                }
            }

            return statsCounters;
        }

        /// <summary>
        /// Creates counters for device class-map counters whose ObjectsIndex has no cached counter
        /// on the same interface and direction. Three counters (pre-policy, post-policy and drop
        /// bytes) are made for every cached policy with that interface, direction and ObjectsIndex,
        /// and the new counters are added to StatsCounters.
        /// </summary>
        private List<StatsCounter> GetNewStatsCounters(DateTime timeStamp, IEnumerable<KeyValuePair<PolicyRoot, IEnumerable<ClassMapCounters>>> allCounters)
        {
            var newStatsCounter = new List<StatsCounter>();

            foreach (var keyValuePair in allCounters)
            {
                var policyRoot = keyValuePair.Key;
                var counters = keyValuePair.Value;

                var countersToUpdate = counters.Where(
                    counter => !StatsCounters.Any(statsCounter =>
                    {
                        int interfaceId;
                        return nodeCache.TryGetCbqosInterfaceId(this.nodeId, policyRoot.InterfaceIndex, out interfaceId) &&
                        statsCounter.Policy.InterfaceId == interfaceId &&
                        statsCounter.Policy.Direction == policyRoot.Direction &&
                        statsCounter.Policy.ObjectsIndex == counter.ClassMapInfo.ObjectsIndex;
                    })).ToList();

                foreach (var counter in countersToUpdate)
                {
                    // This relies on the policies created earlier in the same call already being
                    // in Policies, so a new policy gets its counters at once.
                    var policies = Policies.Where(policy =>
                    {
                        int interfaceId;
                        return nodeCache.TryGetCbqosInterfaceId(this.nodeId, policyRoot.InterfaceIndex, out interfaceId) &&
                        policy.InterfaceId == interfaceId &&
                        policy.Direction == policyRoot.Direction &&
                        policy.ObjectsIndex == counter.ClassMapInfo.ObjectsIndex;
                    }).ToList();

                    foreach (var policy in policies)
                    {
                        var prePolicyCounter = new StatsCounter(timeStamp, policy, (short)CbqosStatsDescription.PrePolicyByte.Id, counter.PrePolicyByte);
                        newStatsCounter.Add(prePolicyCounter);

                        var postPolicyCounter = new StatsCounter(timeStamp, policy, (short)CbqosStatsDescription.PostPolicyByte.Id, counter.PostPolicyByte);
                        newStatsCounter.Add(postPolicyCounter);

                        var dropCounter = new StatsCounter(timeStamp, policy, (short)CbqosStatsDescription.DropByte.Id, counter.DropByte);
                        newStatsCounter.Add(dropCounter);
                    }
                }

            }

            StatsCounters.AddRange(newStatsCounter);

            return newStatsCounter;
        }

        #endregion

        #region LastStats

        /// <summary>
        /// Moves each last stat forward to endDate. A stat whose counter changed takes the delta
        /// since the previous reading, and any other stat drops to 0. A zero stat that needs a new
        /// range is closed at the previous reading time and replaced by a new stat, which is
        /// returned through newStats. Returns the stats to update in storage.
        /// </summary>
        private List<ClassMapValue> GetUpdatedLastStats(DateTime endDate, Dictionary<StatsCounter, Tuple<DateTime, ulong>> updatedStatsCounters, out List<ClassMapValue> newStats)
        {
            var updatedLastStats = new List<ClassMapValue>();
            var removedLastStats = new List<ClassMapValue>();
            newStats = new List<ClassMapValue>();

            foreach (var lastStat in LastStats)
            {
                // Zero-valued stats of closed policies are no longer extended.
                if (!((lastStat.Value == 0) && (lastStat.Policy.EndDate != OpenedPolicyEndDate)))
                {
                    // A default KeyValuePair has a null Key, which is how the missing-entry case
                    // shows up below. A previous raw value of 0 is handled like no change.
                    var updatedStatsCounter = updatedStatsCounters.FirstOrDefault(kvp => kvp.Key.StatsId == lastStat.StatsId && kvp.Key.Policy == lastStat.Policy);
                    if (updatedStatsCounter.Key != null && updatedStatsCounter.Value.Item2 != 0)
                    {
                        // A zero stat that began before the previous reading is ended at that
                        // reading. For example, a zero stat from 10:00 and a counter going from
                        // 1000 at 10:05 to 1600 at 10:06 end the zero stat at 10:05 and add a stat
                        // of 600 running from 10:05 to 10:06.
                        if ((lastStat.Value == 0) && (lastStat.StartDate != updatedStatsCounter.Value.Item1))
                        {
                            lastStat.EndDate = updatedStatsCounter.Value.Item1;
                            updatedLastStats.Add(lastStat);

                            removedLastStats.Add(lastStat);

                            // A current value below the previous one is taken as a counter
                            // reset, so the whole current value counts as the delta.
                            var newStat = new ClassMapValue(lastStat.Policy, lastStat.StatsId, updatedStatsCounter.Key.Value >= updatedStatsCounter.Value.Item2 ? updatedStatsCounter.Key.Value - updatedStatsCounter.Value.Item2 : updatedStatsCounter.Key.Value, lastStat.EndDate, endDate);
                            newStats.Add(newStat);
                            continue;
                        }

                        // Same reset rule as above: 1000 going to 1600 gives 600, while 1000 going
                        // to 200 gives 200.
                        lastStat.Value = updatedStatsCounter.Key.Value >= updatedStatsCounter.Value.Item2 ? updatedStatsCounter.Key.Value - updatedStatsCounter.Value.Item2 : updatedStatsCounter.Key.Value;
                    }
                    else
                    {
                        lastStat.Value = 0;
                    }

                    // The end date is set after the value, so it covers both the changed and the
                    // zero cases.
                    lastStat.EndDate = endDate;
                    updatedLastStats.Add(lastStat);
                }
            }

            // Closed zero stats are removed only after the loop, because LastStats cannot be
            // changed while it is being enumerated.
            foreach (var lastStat in removedLastStats)
            {
                LastStats.Remove(lastStat);
            }

            LastStats.AddRange(newStats);

            return updatedLastStats;
        }

        /// <summary>
        /// Replaces each last stat of a changed counter with a fake value that scales its delta to
        /// one polling interval, running from startDate for pollingInterval seconds. The fakes are
        /// appended to LastStats and returned for insertion.
        /// </summary>
        private List<ClassMapValue> GetNewFakesForChangedStats(DateTime startDate, int pollingInterval, Dictionary<StatsCounter, Tuple<DateTime, ulong>> updatedStatsCounters)
        {
            var fakes = new List<ClassMapValue>();

            var statsToFake = LastStats.Where(lastStat => updatedStatsCounters.Any(updated => updated.Key.StatsId == lastStat.StatsId && updated.Key.Policy == lastStat.Policy)).ToList();
            foreach (var changedStat in statsToFake)
            {
                var updatedStatsCounter = updatedStatsCounters.FirstOrDefault(kvp => kvp.Key.StatsId == changedStat.StatsId && kvp.Key.Policy == changedStat.Policy);
                var counterDifference = updatedStatsCounter.Key.Value >= updatedStatsCounter.Value.Item2 ? updatedStatsCounter.Key.Value - updatedStatsCounter.Value.Item2 : updatedStatsCounter.Key.Value;

                // The time since the stat began, which for a stat just restarted is the previous
                // reading time.
                double timeDifference = Math.Abs((startDate - changedStat.StartDate).TotalSeconds);
                // For example, a delta of 600 over 120 seconds with a 60-second interval gives 600
                // * 60 / 120 = 300. When the gap is under one second, the int cast gives 0 and the
                // raw delta is used to avoid dividing by it.
                ulong fakeValue = ((int)timeDifference) == 0 ? counterDifference : (ulong)((counterDifference * (uint)pollingInterval) / timeDifference);

                var fake = new ClassMapValue(changedStat.Policy, changedStat.StatsId, fakeValue, startDate, startDate.AddSeconds(pollingInterval));

                LastStats.Remove(changedStat);
                fakes.Add(fake);
            }

            LastStats.AddRange(fakes);

            return fakes;
        }

        /// <summary>
        /// Builds one zero-valued stat per new counter, covering startDate to startDate plus
        /// pollingInterval seconds, and appends them to LastStats.
        /// </summary>
        private List<ClassMapValue> GetNewStatsFakes(DateTime startDate, int pollingInterval, List<StatsCounter> newStatsCounters)
        {
            var fakes = new List<ClassMapValue>();

            foreach (var counter in newStatsCounters)
            {
                var fake = new ClassMapValue(counter.Policy, counter.StatsId, 0, startDate, startDate.AddSeconds(pollingInterval));
                fakes.Add(fake);
            }

            LastStats.AddRange(fakes);

            return fakes;
        }
        #endregion

        /// <summary>
        /// Records the result time for each monitored interface that appeared in the results, by
        /// passing the distinct resolved interface ids to NetFlowSourcesDAL.UpdateCbqosLastTime.
        /// </summary>
        private void UpdateLastReceivedTime(DateTime timestamp, IEnumerable<PolicyRoot> policyRoots)
        {
            var interfacesWithResults = policyRoots.Where(policyRoot => nodeCache.IsInterfaceIndexCbqosMonitored(this.nodeId, policyRoot.InterfaceIndex)).Select(policyRoot => policyRoot.InterfaceIndex);
            var interfaceIds = new List<int>();
            foreach (var interfaceIndex in interfacesWithResults)
            {
                int interfaceId;
                // Several roots, such as the input and output directions, can share an interface
                // id, so each id is sent only once; indexes that cannot be resolved are skipped.
                if (nodeCache.TryGetCbqosInterfaceId(this.nodeId, interfaceIndex, out interfaceId) && !interfaceIds.Contains(interfaceId))
                {
                    interfaceIds.Add(interfaceId);
                }
            }

            NetFlowSourcesDAL.UpdateCbqosLastTime(timestamp, interfaceIds);
        }

        #endregion
        #endregion
    }
}
