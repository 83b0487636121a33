/*
 * Maps reporting IP addresses to Node records, filling misses from INodesDAL and keeping
 * per-address warning counts for unmanaged nodes and for non-primary addresses whose matching is
 * disabled. Lookups by address run under a ReaderWriterLock reader lock and upgrade to the writer
 * lock for each change, while cleanup takes the lock in separate read and write passes. Flow
 * versions reported by traffic are recorded in the cached entries and written back to the database
 * by UpdateFlowVersions or when expired entries are removed. The constructor loads the DAL's
 * managed-node set first, so the cache starts populated.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using ValteMex.Logging;

namespace ValteMex.Orion.NetFlow
{
	internal class NodeCache : INodeCache
	{
		/// <summary>
		/// Milliseconds to wait for a lock; ReaderWriterLock throws ApplicationException if the
		/// wait runs out.
		/// </summary>
		private const int LockTimeout = 10000;

		/// <summary>
		/// Holds the cache entries for each stored node
		/// </summary>
		private Dictionary<string, NodeData> _cache = new Dictionary<string, NodeData>();
		/// <summary>
		/// IP address to a repeat count for unmanaged nodes; the count starts at 0 on first
		/// sighting and is passed to UnmanagedNodeWarning handlers.
		/// </summary>
		private Dictionary<string, int> expiredUnmanagedNodeCache = new Dictionary<string, int>();
		/// <summary>
		/// Same counting as above for non-primary addresses with disabled matching, feeding
		/// NonPrimaryIpAddressWarning.
		/// </summary>
		private Dictionary<string, int> expiredNonPrimaryIpAddressNodeCache = new Dictionary<string, int>();

		private ReaderWriterLock readerWriterLock = new ReaderWriterLock();
		private readonly INodesDAL _nodesDAL;
		/// <summary>
		/// Set by SetNodeFlowVersion when an entry's version changes; while false,
		/// UpdateFlowVersions skips the cache scan.
		/// </summary>
		private bool _flowVersionsChanged;

		private static readonly Log _log = new Log();

		public event UnmanagedNodeEventHandler UnmanagedNodeWarning;
		public event UnmanagedNodeEventHandler NonPrimaryIpAddressWarning;

		public NodeCache(INodesDAL nodesDAL)
		{
			if (nodesDAL == null)
				throw new ArgumentNullException("nodesDAL");

			_nodesDAL = nodesDAL;
			LoadCache();
		}

		/// <summary>
		/// Wraps the FindNode function and handles a failed lookup.
		/// Any failed node lookup will result in a reload of the cache.
		/// </summary>
		public bool FindNodeAllowCacheRefresh(int nodeid, out Node node)
		{
			// retreive a copy of the node info
			if (!FindNode(nodeid, out node))
			{
				// The reload replaces the NodeData for every key the DAL returns, so their version
				// flags and timestamps restart, while entries the DAL does not return stay in the
				// cache.
				LoadCache();								// update cache from database
				return FindNode(nodeid, out node);			// try find record again and return result
			}

			// found node, return true
			return true;
		}

		public bool FindNode(int nodeid, out Node node)
		{
			_log.DebugFormat("FindNode: Looking up node with ID:{0}", nodeid);
			readerWriterLock.AcquireReaderLock(LockTimeout);
			try
			{
				if (_log.IsVerboseEnabled)
				{
					_log.Verbose("Current node cache content:");
					foreach (var item in _cache)
					{
						_log.VerboseFormat("Cache item with Key:{0} has value [NodeID:{1}, NodeIpAddress:{2}]", 
							item.Key, item.Value.Node.Id, item.Value.Node.IPAddress);
					}
				}

				// A linear scan by ID because the dictionary is keyed by address; it does not
				// touch LastUsed, and if several addresses share an ID, whichever the enumeration
				// reaches first is returned.
				foreach (KeyValuePair<string, NodeData> item in _cache)
				{
					if (item.Value.Node.Id == nodeid)
					{
						node = item.Value.Node;
						return true;
					}
				}
			}
			finally
			{
				readerWriterLock.ReleaseReaderLock();
			}
			_log.DebugFormat("FindNode: Unable to find node with ID:{0}", nodeid);
			node = null;
			return false;
		}

	    /// <summary>
	    /// Falls back from the cache to the DAL lookup and then to creating a node, so looking up a
	    /// new address adds a cache entry; null or empty input throws ArgumentException.
	    /// </summary>
	    public Node FindNode(string ipAddress)
		{
			_log.DebugFormat("FindNode: Looking up node with ipAddress:{0}", ipAddress);
			if(string.IsNullOrEmpty(ipAddress))
				throw new ArgumentException("IP address cannot be empty", "ipAddress");

			Node node = null;
			NodeData data = null;

			readerWriterLock.AcquireReaderLock(LockTimeout);
			try
			{
				// look for the entry in the cache
				if (_cache.TryGetValue(ipAddress, out data))
				{
					_log.DebugFormat("Node with ipAddres:{0} found in cache", data.Node.IPAddress);
					data.LastUsed = DateTime.Now;
					node = data.Node;

                    // Entries for nodes in either warning state live at most 60 seconds: an older
                    // one is dropped so the database is asked again and a change of state there is
                    // seen.
                    if (node.Unmanaged || node.IsNonPrimaryIpAddressWithDisabledMatching)
                    {
                        if (data.DateCreated < DateTime.Now.AddSeconds(-60))
                        {
                            // Upgrading briefly gives up the reader lock, so other threads may
                            // change the cache before the writer lock is granted; Remove on a key
                            // that is already gone just returns false.
                            var lockCookie = readerWriterLock.UpgradeToWriterLock(LockTimeout);
                            try
                            {
                                _log.DebugFormat("Removing Node: '{0}' with IP: '{1}' from the cache, node was added at: {2}. IsUnmanaged: {3}", node.Id, node.IPAddress, data.DateCreated, node.Unmanaged);
                                _cache.Remove(ipAddress);
                                // Clearing both makes the code below treat this as a miss and
                                // reload the node.
                                node = null;
                                data = null;
                            }
                            finally
                            {
                                readerWriterLock.DowngradeFromWriterLock(ref lockCookie);
                            }
                        }
                    }
				    

					// The data check also guards node, which is null after the removal above;
					// counts change only on cache hits, incrementing while the node stays in its
					// state and dropping the key once it leaves it.
					if (data != null && (expiredUnmanagedNodeCache.ContainsKey(node.IPAddress) || expiredNonPrimaryIpAddressNodeCache.ContainsKey(node.IPAddress)))
					{
						var lockCookie = readerWriterLock.UpgradeToWriterLock(LockTimeout);
						try
						{
							if (expiredUnmanagedNodeCache.ContainsKey(node.IPAddress))
							{
								
								if (node.Unmanaged)
								{
									_log.DebugFormat("Incrementing value of node ID:{0} with ipAddress:{1} in expiredUnmanagedNodeCache", 
										node.Id, node.IPAddress);
									expiredUnmanagedNodeCache[node.IPAddress]++;
								}
								else
								{
									_log.DebugFormat("Removing node ID:{0} with ipAddress:{1} from expiredUnmanagedNodeCache", 
										node.Id, node.IPAddress);
									expiredUnmanagedNodeCache.Remove(node.IPAddress);
								}
							}

							if (expiredNonPrimaryIpAddressNodeCache.ContainsKey(node.IPAddress))
							{
								if (node.IsNonPrimaryIpAddressWithDisabledMatching)
								{
									_log.DebugFormat("Incrementing value of node ID:{0} with ipAddress:{1} in expiredNonPrimaryIpAddressNodeCache",
										node.Id, node.IPAddress);
									expiredNonPrimaryIpAddressNodeCache[node.IPAddress]++;
								}
								else
								{
									_log.DebugFormat("Removing node ID:{0} with ipAddress:{1} from expiredNonPrimaryIpAddressNodeCache",
										node.Id, node.IPAddress);
									expiredNonPrimaryIpAddressNodeCache.Remove(node.IPAddress);
								}
							}
						}
						finally
						{
							readerWriterLock.DowngradeFromWriterLock(ref lockCookie);
						}
					}
				}
				// check if the node is still null, then try get it from the database
				if (data == null)
				{
					_log.DebugFormat("Unable to find node with ipAddress:{0} in cache. Checking database.", ipAddress);

					if (_nodesDAL.TryFindNode(ipAddress, out node))
					{
						_log.DebugFormat("Node with ipAddress:{0} found in DB, adding it to cache.", node.IPAddress);
						AddToCache(node);
					}
					else
					{
						_log.DebugFormat("Node with ipAddress:{0} not found in DB, creating new and adding it to cache.", ipAddress);
						// insert unknown node
						node = Modes.ProcessUnmanagedNodes ? _nodesDAL.InsertNode(ipAddress, true) : new Node(0, true, ipAddress);
						AddToCache(node);
					}

				}

				// raise expired node warning if node is unmanaged
				if (node.Unmanaged)
				{
					// Trace for an address whose node stays unmanaged: the first lookup adds it
					// with count 0 and raises 0; a hit within 60 seconds increments to 1 and
					// raises 1; after 60 seconds the entry is dropped, AddToCache increments to 2
					// on reload, and 2 is raised.
					_log.DebugFormat("Adding unmanaged node with ipAddress:{0} to expiredUnmanagedNodeCache", node.IPAddress);
					// These maps are written under the writer lock, upgraded from the reader lock.
					AddExpiredNode(expiredUnmanagedNodeCache, ipAddress);

					// Raised on every lookup while the node stays unmanaged, not only the first,
					// carrying the count so far.
					RaiseUnmanagedNode(ipAddress, expiredUnmanagedNodeCache[ipAddress]);
				}

				// raise NonPrimaryIpAddress warning if node is NonPrimaryIpAddress
				if (node.IsNonPrimaryIpAddressWithDisabledMatching)
				{
					_log.DebugFormat("Adding nonPrimaryIpAddressWithDisabledMatching node with ipAddress:{0} to expiredNonPrimaryIpAddressNodeCache", node.IPAddress);
					AddExpiredNode(expiredNonPrimaryIpAddressNodeCache, ipAddress);

					RaiseNonPrimaryIpAddressWarning(ipAddress, expiredNonPrimaryIpAddressNodeCache[ipAddress]);
				}
			}
			finally
			{
				readerWriterLock.ReleaseReaderLock();
			}

			return node;
		}

		/// <summary>
		/// Adds the address to a warning map with a count of 0, under the writer lock upgraded from the
		/// reader lock that the caller holds.
		/// </summary>
		private void AddExpiredNode(Dictionary<string, int> expiredNodeCache, string ipAddress)
		{
			// The first check avoids an upgrade in the common case; it is repeated after upgrading
			// because the upgrade may let another thread add the key first, and Add would throw on
			// a duplicate.
			if (expiredNodeCache.ContainsKey(ipAddress))
				return;

			var lockCookie = readerWriterLock.UpgradeToWriterLock(LockTimeout);
			try
			{
				if (!expiredNodeCache.ContainsKey(ipAddress))
					expiredNodeCache.Add(ipAddress, 0);
			}
			finally
			{
				readerWriterLock.DowngradeFromWriterLock(ref lockCookie);
			}
		}

		public void CleanupExpiredNodes(TimeSpan nodeCacheExpireTime, TimeSpan unmanagedNodeCacheExpireTime)
		{
			// Managed entries use nodeCacheExpireTime and unmanaged ones
			// unmanagedNodeCacheExpireTime; collecting and removing take the lock separately.
			if (_cache.Count > 0)
			{
				_log.Debug("Cleaning expired nodes from cache.");
                // LastExpired is set only when an entry is created, so expiry measures age, not
                // idleness: with a 10-minute time, an entry created at minute 0 goes at the first
                // cleanup at minute 10 or later, however often it was looked up.
                DateTime expireThreshold = DateTime.Now.Subtract(nodeCacheExpireTime);
                DateTime expireThresholdUnmanaged = DateTime.Now.Subtract(unmanagedNodeCacheExpireTime);
				var expiredIPs = GetExpiredNodes(expireThreshold, expireThresholdUnmanaged);
			    
				RemoveExpiredNodes(expiredIPs);
			}
		}

		/// <summary>
		/// Drops each listed address and queues its node for a flow-version write when the version
		/// changed, or when no version was ever detected but the node carries a positive one, which
		/// is first reset to 0.
		/// </summary>
		private void RemoveExpiredNodes(ICollection<string> expiredNodes)
		{
			if (expiredNodes.Count > 0)
			{
				_log.Debug("Removing expired nodes.");
				var needUpdateVersions = new List<Node>();
				readerWriterLock.AcquireWriterLock(LockTimeout);
				try
				{
					foreach (var ipAddress in expiredNodes)
					{
						var data = _cache[ipAddress];
						_cache.Remove(ipAddress);
						// if flow version is unknown we need to reset node id in DB to default in other case after restart driver it will ignore new versions (2,5,9)
						if (!data.VersionDetected && data.Node.FlowVersion > 0)
						{
							data.Node.FlowVersion = 0;
							needUpdateVersions.Add(data.Node);
							continue;
						}

						// a version has changed on this node, store it
						if (data.VersionChanged)
							needUpdateVersions.Add(data.Node);
					}
					// Removal also clears the global change flag, so UpdateFlowVersions returns
					// early until SetNodeFlowVersion sets it again.
					_flowVersionsChanged = false;
				}
				finally
				{
					readerWriterLock.ReleaseWriterLock();
				}
				// update the DB - forget about most recent changes to flow version
				if (needUpdateVersions.Count > 0)
					_nodesDAL.UpdateNodeFlowVersions(needUpdateVersions);
			}
		}

		private List<string> GetExpiredNodes(DateTime expireThreshold, DateTime expireThresholdUnManaged)
		{
			_log.Debug("Getting expired nodes.");
			var expiredNodes = new List<string>();
			readerWriterLock.AcquireReaderLock(LockTimeout);
			try
			{
				foreach (var data in _cache.Values)
				{
					// Unmanaged status picks the threshold; an entry exactly at its threshold
					// counts as expired.
					if (!data.Node.Unmanaged && data.LastExpired <= expireThreshold)
                    {
					    expiredNodes.Add(data.Node.IPAddress);
                    }
					else if (data.Node.Unmanaged && data.LastExpired <= expireThresholdUnManaged)
					{
						expiredNodes.Add(data.Node.IPAddress);
					}
				}

				if (_log.IsVerboseEnabled)
				{
					_log.Verbose("Nodes returning as expired:");
					foreach (var ipAddress in expiredNodes)
					{
						_log.VerboseFormat("Expired node with ipAddress:{0}", ipAddress);
					}
				}
			}
			finally
			{
				readerWriterLock.ReleaseReaderLock();
			}
			return expiredNodes;
		}

		/// <summary>
		/// Adds the given node instance to the cache if does not exist.
		/// </summary>
		private void AddToCache(Node node)
		{

			// Callers may hold the reader lock (FindNode) or none; IsReaderLockHeld is per thread,
			// and the finally block must undo whichever mode was taken, downgrading to restore the
			// caller's reader lock or releasing the writer lock.
			LockCookie readerLock = new LockCookie();
			var locketInReadLockWithCookie = false;
			if (readerWriterLock.IsReaderLockHeld)
			{
				readerLock = readerWriterLock.UpgradeToWriterLock(LockTimeout);
				locketInReadLockWithCookie = true;
			}
			else
			{
				readerWriterLock.AcquireWriterLock(LockTimeout);
			}

			try
			{
				_log.DebugFormat("Adding node with ipAddress:{0} to cache", node.IPAddress);
				NodeData data;
				// An existing entry is left as it is, so a second add of the same address changes
				// neither the entry nor the warning counts.
				if (!_cache.TryGetValue(node.IPAddress, out data))
				{
				    _log.InfoFormat("Adding node: {0} with IP: {1} to the cache. IsICMP: {2}, IsUnmanaged: {3}, FlowType: {4}, FlowVersion: {5}, IsPrimaryIpAddress: {6}",
				        node.Id, node.IPAddress, node.IsIcmp, node.Unmanaged, node.FlowType, node.FlowVersion, node.IsPrimaryIpAddress);

					data = new NodeData(node);
					_cache.Add(node.IPAddress, data);

					if (node.Unmanaged)
					{
						_log.DebugFormat("Adding node ID:{0} with ipAddress:{1} to expiredUnmanagedNodeCache", 
							node.Id, node.IPAddress);
						// Adding an address that is still counted increments its count, as after
						// FindNode's 60-second refresh; a managed node clears its count so
						// warnings start over if it becomes unmanaged again.
						if (expiredUnmanagedNodeCache.ContainsKey(node.IPAddress))
							expiredUnmanagedNodeCache[node.IPAddress]++;
						else
							expiredUnmanagedNodeCache.Add(node.IPAddress, 0);
					}
					else
					{
						if (expiredUnmanagedNodeCache.ContainsKey(node.IPAddress))
						{
							_log.DebugFormat("Removing node ID:{0} with ipAddress:{1} from expiredUnmanagedNodeCache",
								node.Id, node.IPAddress);
							expiredUnmanagedNodeCache.Remove(node.IPAddress);
						}
					}

					if (node.IsNonPrimaryIpAddressWithDisabledMatching)
					{
						_log.DebugFormat("Adding node ID:{0} with ipAddress:{1} to expiredNonPrimaryIpAddressNodeCache",
							node.Id, node.IPAddress);
						if (expiredNonPrimaryIpAddressNodeCache.ContainsKey(node.IPAddress))
							expiredNonPrimaryIpAddressNodeCache[node.IPAddress]++;
						else
							expiredNonPrimaryIpAddressNodeCache.Add(node.IPAddress, 0);
					}
					else
					{
						if (expiredNonPrimaryIpAddressNodeCache.ContainsKey(node.IPAddress))
						{
							_log.DebugFormat("Removing node ID:{0} with ipAddress:{1} from expiredNonPrimaryIpAddressNodeCache",
								node.Id, node.IPAddress);
							expiredNonPrimaryIpAddressNodeCache.Remove(node.IPAddress);
						}
					}
				}			
			}
			finally
			{
				if (locketInReadLockWithCookie)
				{
					readerWriterLock.DowngradeFromWriterLock(ref readerLock);
				}
				else
				{
					readerWriterLock.ReleaseWriterLock();
				}
			}	    
		}
        
		private void RaiseUnmanagedNode(string ipAddress, int count)
		{
			// Handlers run synchronously on the calling thread; when called from FindNode, the
			// reader lock is still held while they run.
			if(null != UnmanagedNodeWarning)
			{
				_log.DebugFormat("Raising unmanged node warning for node with ipAddress:{0} and count:{1}", 
					ipAddress, count);
				UnmanagedNodeWarning(this, new UnmanagedNodeEventArgs(ipAddress, count));
			}
		}

		private void RaiseNonPrimaryIpAddressWarning(string ipAddress, int count)
		{
			if (null != NonPrimaryIpAddressWarning)
			{
				_log.DebugFormat("Raising NonPrimaryIpAddress warning for node with ipAddress:{0} and count:{1}", 
					ipAddress, count);
				NonPrimaryIpAddressWarning(this, new UnmanagedNodeEventArgs(ipAddress, count));
			}
		}

		/// <summary>
		/// Loads (or reloads) the existing records from the database into the cache.
		/// </summary>
		public void LoadCache()
		{
			_log.Debug("Loading node cache from DB - getting all nta managed nodes.");
			// The DAL query runs before any lock is taken, so readers are not blocked during it;
			// only the copy into the cache happens under the writer lock.
			var nodeInfo = _nodesDAL.GetAllNTAManagedNodes();
			if (_log.IsVerboseEnabled)
			{
				_log.Verbose("NTA managed nodes loaded from DB:");
				foreach (var item in nodeInfo)
				{
					_log.VerboseFormat("Key:[ipAddress:{0}] Value:[Node with ID:{1} and ipAddress:{2}]", item.Key, item.Value.Id, item.Value.IPAddress);
				}
			}

			// This waits only 2 seconds; on timeout AcquireWriterLock throws and the cache is left
			// unchanged, which fails construction when called from the constructor.
			readerWriterLock.AcquireWriterLock(2000); // wait 2 seconds for lock
			try
			{
				// copy each node from dictionary to cache
				foreach (var item in nodeInfo)
				{
					// Indexer assignment overwrites an existing key instead of throwing as Add
					// would, and keys missing from the result are kept.
					_cache[item.Key] = new NodeData(item.Value);
				}
			}
			finally
			{
				readerWriterLock.ReleaseWriterLock();
			}

			// not needed anymore, hand over to GC
			nodeInfo.Clear();
		}

		/// <summary>
		/// Updates the given node in thes table with a new version.
		/// Only updates the DB for next flush if a change is detected
		/// </summary>
		public void SetNodeFlowVersion(string ipAddress, NetFlowType flowType, int version, bool realChange)
		{
			if (string.IsNullOrEmpty(ipAddress))
				throw new ArgumentNullException("IP address connot be empty", "ipAddress");
				
			_log.VerboseFormat("Checking if flow version changed and setting flow version for node with ipAddress:{0} if required", ipAddress);
			
            //check cache and get node from DB if it does not exist 
		    if (realChange)
                FindNode(ipAddress);

			// With realChange, the FindNode call above makes sure an entry exists, loading or
			// creating the node; without it, an address that is not cached is only logged.
			readerWriterLock.AcquireReaderLock(LockTimeout);
			try
			{
				// look for the entry in the cache
				NodeData data;
				if (_cache.TryGetValue(ipAddress, out data))
				{
					_log.VerboseFormat("Node with ipAddress:{0} found in cache.", data.Node.IPAddress);
					// VersionDetected is set even when the version is unchanged, which keeps
					// RemoveExpiredNodes from resetting the stored version to 0.
					data.VersionDetected = true;

					// check the version against node version in database
					if (data.Node.FlowVersion != version)
					{
						_log.DebugFormat("Setting flow version for node with ipAddress:{0}", data.Node.IPAddress);
						data.VersionChanged = true;
						data.Node.FlowVersion = version;
						data.Node.FlowType = flowType;
						_flowVersionsChanged = true;
					}
				}
				else
				{
					_log.DebugFormat("Can't find node with ID:{0} in cache and update flow version to {1}", ipAddress, version);
				}
			}
			finally
			{
				readerWriterLock.ReleaseReaderLock();
			}
		}

		/// <summary>
		/// Flushes the updated flow versions back to the database - only does this when a changed has occured to flow versions in the cache
		/// </summary>
		public void UpdateFlowVersions()
		{
			if (!_flowVersionsChanged)
				return;
		    _log.Debug("Flushing flow version changes to DB.");
			// Only entries marked changed are collected; their flags are cleared during the scan,
			// and the database write happens after the lock is released.
			var updatedNodes = new List<Node>();
			readerWriterLock.AcquireReaderLock(LockTimeout); // lock by reading
			try
			{
				foreach (var kvp in _cache)
				{
					if (kvp.Value.VersionChanged)
					{
						kvp.Value.VersionChanged = false;
						updatedNodes.Add(kvp.Value.Node);
					}
				}
			}
			finally
			{
				readerWriterLock.ReleaseReaderLock();
			}
			if (updatedNodes.Count > 0)
				_nodesDAL.UpdateNodeFlowVersions(updatedNodes);
		}

		/// <summary>
		/// Resets the notification "sent" flag for all nodes in the cache.
		/// </summary>
		public void ResetNotifications()
		{
			_log.Debug("Resetting node notifications.");
			readerWriterLock.AcquireWriterLock(LockTimeout);
			try
			{
				// Clearing both maps restarts every warning count; the next lookup of a node still
				// in a warning state adds it again with 0.
				expiredUnmanagedNodeCache.Clear();
				expiredNonPrimaryIpAddressNodeCache.Clear();
			}
			finally
			{
				readerWriterLock.ReleaseWriterLock();
			}
		}


		// node cache entry
		private class NodeData
		{
			/// <summary>
			/// The Node instance is shared with callers of FindNode, so FlowVersion and FlowType
			/// changes made through this entry show in nodes already handed out.
			/// </summary>
			private readonly Node _node;
			private DateTime _lastUsed;
			private DateTime _lastExpired;


			public NodeData(Node node)
			{
				_node = node;
				_lastUsed = DateTime.Now;
				_lastExpired = DateTime.Now;
				DateCreated = DateTime.Now;
				VersionChanged = false;
				VersionDetected = false;
			}

			public Node Node
			{
				get { return _node; }
			}

			public DateTime LastUsed
			{
				get { return _lastUsed; }
				set { _lastUsed = value; }
			}

            /// <summary>
            /// Set once at creation and read by FindNode's 60-second refresh of nodes in a warning
            /// state.
            /// </summary>
            public DateTime DateCreated { get; private set; }

			/// <summary>
			/// Also set only at creation; this is the age CleanupExpiredNodes compares against.
			/// </summary>
			public DateTime LastExpired
			{
				get { return _lastExpired; }
				set { _lastExpired = value; }
			}

			/// <summary>
			/// VersionChanged marks a pending database write; VersionDetected records that traffic
			/// reported any version for this entry.
			/// </summary>
			public bool VersionChanged { get; set; }

			public bool VersionDetected { get; set; }
		}
	}
}
