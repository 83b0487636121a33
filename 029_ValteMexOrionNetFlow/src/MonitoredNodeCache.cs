/*
 * Keeps an in-memory copy of several maps, all loaded in one call to the sources DAL: which nodes
 * and interfaces are monitored, which are monitored for CBQoS, each node's engine id, and the
 * mapping from node and interface index to interface id. Lookups read these dictionaries under one
 * lock. RefreshCache swaps in a fresh set under that lock after capping licensed interfaces at the
 * license limit. AddToCache grows the interface map as new interfaces appear. UpdateTime passes
 * interface timestamps to the DAL, either at once or, when a thread pool is given, batched and
 * flushed by a 30-second timer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Amib.Threading;
using ValteMex.Netflow.Common.Licensing;
using ValteMex.Logging;

namespace ValteMex.Orion.NetFlow
{
    internal class MonitoredNodeCache : IMonitoredNodeCache
    {
        /// <summary>
        /// Exists only when a thread pool was supplied. It runs the batches flushed by the timer,
        /// with at most two work items at once.
        /// </summary>
        private readonly IWorkItemsGroup _updateTimeThreadGroup;
        /// <summary>
        /// Null when no thread pool is given. UpdateTime checks it to choose between batching and a
        /// direct DAL call.
        /// </summary>
        private readonly Timer _updateTimeTimer;
        private static readonly Log _log = new Log();

        public event EventHandler<EventArgs> LicenseLimitReachedHandler;
        public event EventHandler<UnmonitoredInterfaceNodeWarningEventArgs> InterfaceAdded;

        public MonitoredNodeCache(INetFlowSourcesDAL sourcesDAL, ILicensing license)
            : this(sourcesDAL, license, null, null)
        {
        }

        public MonitoredNodeCache(INetFlowSourcesDAL sourcesDAL, ILicensing license, EventHandler<EventArgs> licenseLimitReached)
            : this(sourcesDAL, license, licenseLimitReached, null)
        {
        }

        /// <summary>
        /// Guards all the lookup dictionaries below except delayedUpdateTime, which is locked on
        /// itself.
        /// </summary>
        private readonly Object _padlock = new object();
        private INetFlowSourcesDAL _sourcesDAL;
        private ILicensing _license;

        /// <summary>
        /// Maps interface id to a flag: true counts against the license, false means known but not
        /// counted as monitored.
        /// </summary>
        private IDictionary<int, bool> monitoredInterfaceIds = new Dictionary<int, bool>();
        private IDictionary<int, bool> monitoredNodeIds = new Dictionary<int, bool>();
        private IDictionary<int, bool> monitoredCBQoSNodeIds = new Dictionary<int, bool>();
        private IDictionary<int, bool> monitoredCBQoSInterfaceIds = new Dictionary<int, bool>();
        private IDictionary<int, int> nodeIdsToEngineIds = new Dictionary<int, int>();
        private IDictionary<Tuple<int, int>, int> nodeInterfaceIndexToInterfaceIds = new Dictionary<Tuple<int, int>, int>();
        /// <summary>
        /// Holds pending timestamp updates keyed by interface id, so a later report for the same
        /// interface replaces the earlier one before the timer flushes.
        /// </summary>
        private IDictionary<int, NodeInterfaceID> delayedUpdateTime = new Dictionary<int, NodeInterfaceID>();

        /// <summary>
        /// The handler is attached before RefreshCache, so a limit reached during the first load is
        /// reported to it. The timer starts with no delay and repeats every 30 seconds, and an
        /// empty batch makes its callback do nothing.
        /// </summary>
        public MonitoredNodeCache(INetFlowSourcesDAL sourcesDAL, ILicensing license, EventHandler<EventArgs> licenseLimitReached, SmartThreadPool threadPool)
        {
            if (sourcesDAL == null)
                throw new ArgumentNullException("sourcesDAL");

            if (license == null)
                throw new ArgumentNullException("license");

            this._sourcesDAL = sourcesDAL;
            this._license = license;

            if (threadPool != null)
            {
                _updateTimeThreadGroup = threadPool.CreateWorkItemsGroup(2);
                _updateTimeTimer = new Timer(this.UpdateTime_Timer, null, TimeSpan.Zero, TimeSpan.FromSeconds(30));
            }

            if (licenseLimitReached != null)
                this.LicenseLimitReachedHandler += licenseLimitReached;

            RefreshCache();
        }

        /// <summary>
        /// Returns the node's flag. An unknown node returns false, and id 0 throws before the lock
        /// is taken.
        /// </summary>
        public bool IsNodeMonitored(int nodeId)
        {
            if (nodeId == 0) throw new ArgumentException("NodeId should not be 0", "nodeId");

            lock (_padlock)
            {
                return this.monitoredNodeIds.ContainsKey(nodeId) ? this.monitoredNodeIds[nodeId] : false;
            }
        }

        /// <summary>
        /// True when either interface id is present in the map, whatever its flag, so an interface
        /// held as unlicensed still counts here.
        /// </summary>
        public bool IsNodeMonitored(NodeInterfaceID rxInterface, NodeInterfaceID txInterface)
        {
            if (txInterface == null)
                throw new ArgumentNullException("txInterface");

            if (rxInterface == null)
                throw new ArgumentNullException("rxInterface");

            lock (_padlock)
            {
                if (this.monitoredInterfaceIds.ContainsKey(txInterface.InterfaceId) ||
                    this.monitoredInterfaceIds.ContainsKey(rxInterface.InterfaceId))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Checks presence only, like the two-interface overload. Interface id 0 always counts as
        /// monitored.
        /// </summary>
        public bool IsInterfaceMonitored(int interfaceId)
        {
            lock (_padlock)
            {
                return interfaceId == 0 || monitoredInterfaceIds.ContainsKey(interfaceId);
            }
        }

        /// <summary>
        /// True for an interface held with a false flag. For an id absent from the map, it returns
        /// true only when the id is 0.
        /// </summary>
        public bool IsInterfaceManualyUnmonitored(int interfaceId)
        {
            bool retVal;
            lock (_padlock)
            {
                if (this.monitoredInterfaceIds.TryGetValue(interfaceId, out retVal))
                {
                    return !retVal;
                }
            }
            return (interfaceId == 0);
        }

        public bool IsNodeCbqosMonitored(int nodeId)
        {
            if (nodeId == 0)
                throw new ArgumentException("NodeId should not be 0", "nodeId");

            lock (_padlock)
            {
                return this.monitoredCBQoSNodeIds.ContainsKey(nodeId) ? this.monitoredCBQoSNodeIds[nodeId] : false;
            }
        }
        
        public bool IsInterfaceCbqosMonitored(int interfaceId)
        {
            bool retVal;
            lock (_padlock)
            {
                if (this.monitoredCBQoSInterfaceIds.TryGetValue(interfaceId, out retVal))
                {
                    return retVal;
                }
            }
            return false;
        }

        /// <summary>
        /// Scans every mapping entry for the (node, index) pair. When none matches, FirstOrDefault
        /// returns a default pair whose Tuple key is null, which is how a miss is detected. A match
        /// whose interface has no CBQoS entry also returns false.
        /// </summary>
        public bool IsInterfaceIndexCbqosMonitored(int nodeId, int interfaceIndex)
        {
            bool retVal;
            lock (_padlock)
            {
                var interfaceIdForNumber = this.nodeInterfaceIndexToInterfaceIds
                                               .FirstOrDefault(kvp => kvp.Key.Item1 == nodeId && kvp.Key.Item2 == interfaceIndex);

                if (interfaceIdForNumber.Key != null &&
                    monitoredCBQoSInterfaceIds.TryGetValue(interfaceIdForNumber.Value, out retVal))
                {
                    return retVal;
                }
            }
            return false;
        }

        /// <summary>
        /// Uses the same scan as IsInterfaceIndexCbqosMonitored but returns the interface id
        /// whatever its CBQoS flags, with -1 on a miss.
        /// </summary>
        public bool TryGetCbqosInterfaceId(int nodeId, int interfaceIndex, out int interfaceId)
        {
            lock(_padlock)
            {
                var interfaceIdForNumber = this.nodeInterfaceIndexToInterfaceIds
                                               .FirstOrDefault(kvp => kvp.Key.Item1 == nodeId && kvp.Key.Item2 == interfaceIndex);

                if (interfaceIdForNumber.Key != null)
                {
                    interfaceId = interfaceIdForNumber.Value;
                    return true;
                }
            }
            interfaceId = -1;
            return false;
        }

        /// <summary>
        /// Copies the ids flagged true out under the lock, so callers can enumerate the result
        /// without holding it.
        /// </summary>
        public IEnumerable<int> GetAllMonitoredNodeIds()
        {
            List<int> nodeIds = new List<int>();
            lock(_padlock)
            {
                foreach (var kvp in this.monitoredNodeIds)
                {
                    if (kvp.Value)
                        nodeIds.Add(kvp.Key);
                }
            }
            return nodeIds;
        }

        public IEnumerable<int> GetAllCbqosMonitoredNodeIds()
        {
            List<int> nodeIds = new List<int>();
            lock (_padlock)
            {
                foreach (var kvp in this.monitoredCBQoSNodeIds)
                {
                    if (kvp.Value)
                        nodeIds.Add(kvp.Key);
                }
            }
            return nodeIds;
        }

        public bool TryGetNodeEngineID(int nodeID, out int engineID)
        {
            lock (_padlock)
            {
                if (this.nodeIdsToEngineIds.TryGetValue(nodeID, out engineID))
                {
                    return true;
                }
                engineID = -1;
                return false;
            }
        }

        public void CleanupCache(System.TimeSpan licensedNodeCacheExpireTimeMinutes)
        {
            // noop because we don't cache the nodes, just the interfaces that we've resolved
            // against the licensed-node view.
        }

        /// <summary>
        /// Loads all six maps from the DAL outside the lock, then replaces the fields together
        /// under the lock, so lookups never see a mix of old and new maps.
        /// </summary>
        public void RefreshCache()
        {
            IDictionary<Int32, Boolean> interfaceIds;
            IDictionary<Int32, Boolean> nodeIds;
            IDictionary<Int32, Boolean> cbqosNodeIds;
            IDictionary<Int32, Boolean> cbqosInterfaceIds;
            IDictionary<Int32, Int32> nodeIdsToEngineIds;
            IDictionary<Tuple<Int32, Int32>, Int32> nodeInterfaceIndexToInterfaceIds;

            _sourcesDAL.GetAllMonitoredInterfaces(out nodeIds, out interfaceIds, 
                out cbqosNodeIds, out cbqosInterfaceIds, out nodeIdsToEngineIds, out nodeInterfaceIndexToInterfaceIds);

            Int32 licenseLimit = _license.LicenseLimit;

            Int32 licensedInterfaces = interfaceIds.Count(n => n.Value == true);

            // A count equal to the limit already raises the event, even though nothing needs
            // trimming.
            if (licenseLimit <= licensedInterfaces)
            {
                FireLicenseLimitReached();
            }

            // When over the limit, keeps true flags until the limit is used up, in the order the
            // dictionary enumerates them, and turns the rest to false. With a limit of 3 and five
            // true entries, three stay true and two become false, and false entries stay false.
            if (licenseLimit < licensedInterfaces)
            {
                var changedInterfaces = new Dictionary<Int32, Boolean>();

                foreach (KeyValuePair<Int32, Boolean> kvp in interfaceIds)
                {
                    if (licenseLimit > 0 && kvp.Value)
                    {
                        changedInterfaces.Add(kvp.Key, kvp.Value);
                        licenseLimit--;
                    }
                    else
                    {
                        changedInterfaces.Add(kvp.Key, false);
                    }
                }

                interfaceIds = changedInterfaces;
            }

            lock (_padlock)
            {
                this.monitoredNodeIds = nodeIds;
                this.monitoredInterfaceIds = interfaceIds;
                this.monitoredCBQoSNodeIds = cbqosNodeIds;
                this.monitoredCBQoSInterfaceIds = cbqosInterfaceIds;
                this.nodeIdsToEngineIds = nodeIdsToEngineIds;
                this.nodeInterfaceIndexToInterfaceIds = nodeInterfaceIndexToInterfaceIds;
            }
        }

        /// <summary>
        /// Adds an unknown interface as licensed if room remains, otherwise as unlicensed, and
        /// returns true only when it was added as licensed. An id already present returns false and
        /// changes nothing. IsLicenseLimitReached takes _padlock again inside this lock, which
        /// Monitor allows because it is re-entrant.
        /// </summary>
        public bool AddToCache(int interfaceId)
        {
            lock (_padlock)
            {
                if (!this.monitoredInterfaceIds.ContainsKey(interfaceId))
                {
                    if (this.IsLicenseLimitReached)
                    {
                        this.monitoredInterfaceIds.Add(interfaceId, false);
                        return false;
                    }
                    else 
                    {
                        this.monitoredInterfaceIds.Add(interfaceId, true);

                        // Fires when this addition uses the last licensed slot. The handlers run
                        // while the lock is still held.
                        if (this.IsLicenseLimitReached)
                            FireLicenseLimitReached();

                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// With a timer, queues the ids for the next flush. Without one, it updates the DAL on the
        /// caller's thread.
        /// </summary>
        public void UpdateTime(IList<NodeInterfaceID> interfaceIds)
        {
            if (this._updateTimeTimer != null)
            {
                lock (this.delayedUpdateTime)
                {
                    foreach (NodeInterfaceID nodeInterfaceId in interfaceIds)
                    {
                        this.delayedUpdateTime[nodeInterfaceId.InterfaceId] = nodeInterfaceId;
                    }
                }
            }
            else
            {
                this.UpdateTimeInternal(interfaceIds);
            }
        }

        /// <summary>
        /// The DAL returns the interfaces it reports as changed. Each one newly added to the cache
        /// as licensed raises InterfaceAdded with its index, address and name.
        /// </summary>
        private void UpdateTimeInternal(IList<NodeInterfaceID> interfaceIds)
        {
            var changedInterfaceIds = _sourcesDAL.UpdateTime(interfaceIds);
            for (var i = 0; i < changedInterfaceIds.Count; i++)
            {
                var changedInterfaceId = changedInterfaceIds[i];
                if (this.AddToCache(changedInterfaceId.InterfaceId) && this.InterfaceAdded != null)
                    this.InterfaceAdded(this, new UnmonitoredInterfaceNodeWarningEventArgs(changedInterfaceId.InterfaceId, changedInterfaceId.InterfaceIndex, changedInterfaceId.IPAddress, changedInterfaceId.InterfaceName));
            }
        }

        /// <summary>
        /// Copies and clears the pending updates under their lock, so reports that arrive after
        /// this go into the next batch, and hands the copy to the work group.
        /// </summary>
        private void UpdateTime_Timer(Object any)
        {
            NodeInterfaceID[] delayedUpdate;
            lock (this.delayedUpdateTime)
            {
                if (this.delayedUpdateTime.Count > 0)
                {
                    delayedUpdate = new NodeInterfaceID[this.delayedUpdateTime.Count];
                    this.delayedUpdateTime.Values.CopyTo(delayedUpdate, 0);

                    this.delayedUpdateTime.Clear();

                    _updateTimeThreadGroup.QueueWorkItem<NodeInterfaceID[]>(this.UpdateTimeInternal, delayedUpdate);
                }
            }
        }

        /// <summary>
        /// Compares the count of true flags with the license limit. Reaching the limit exactly
        /// counts as reached.
        /// </summary>
        public bool IsLicenseLimitReached
        {
            get
            {
                var licenseLimit = this._license.LicenseLimit;
                int licensedInterfaces;
                lock (_padlock)
                {
                    licensedInterfaces = monitoredInterfaceIds.Count(n => n.Value == true);
                }
                return licensedInterfaces >= licenseLimit;
            }
        }

        /// <summary>
        /// Handlers run on the calling thread, which may be inside the constructor, RefreshCache or
        /// AddToCache.
        /// </summary>
        protected void FireLicenseLimitReached()
        {
            _log.Debug("Fire event license limit exceed");
            if (this.LicenseLimitReachedHandler != null)
                this.LicenseLimitReachedHandler(this, EventArgs.Empty);
        }
    }
}
