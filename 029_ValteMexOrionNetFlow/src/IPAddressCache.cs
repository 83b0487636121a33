/*
 * Tracks recently seen IP addresses in memory and queues them for a background thread, which
 * writes them to the database as active endpoints: inserts for new addresses, updates for known
 * ones. The cache is a list of dictionaries used as generations. Index 0 takes new and re-seen
 * addresses, and a timer periodically rotates the list: the oldest generation is queued as
 * updates, emptied and moved to the front. Update is the entry point. An address found in no
 * generation goes to a pending insert bucket, and also to a pending update bucket when the cache
 * is full. Full buckets and every rotation move their keys into two flush lists. The worker drains
 * updates before inserts and raises FlushQueueCrossLimitEventHandler when the queue passes its
 * maximum and again when it falls back under. SyncObject guards the generations and buckets, while
 * the update flush list doubles as the lock for both flush lists and the queue size. Shown code
 * that holds both locks takes SyncObject first.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using ValteMex.Logging;
using ValteMex.Netflow.Common;
using ValteMex.Orion.Common;
using ValteMex.Orion.NetFlow.PropertyAccessors;

namespace ValteMex.Orion.NetFlow
{
    internal class IPAddressCache
    {
        private static readonly Log _log = new Log();
        /// <summary>
        /// Guards _cache, _totalItems, both pending buckets and _flushCounter.
        /// </summary>
        private readonly object SyncObject = new object();

        private readonly int _slots;
        /// <summary>
        /// Generations of addresses; only the keys matter and the values are unused. Index 0 is the
        /// newest. The list grows by one per timer tick until it holds _slots dictionaries.
        /// </summary>
        private readonly List<Dictionary<int, object>> _cache;

        private readonly Timer _timer;
        private int _initialCapacity;
        /// <summary>
        /// Cap on _totalItems; set to 0 when the cache is disabled.
        /// </summary>
        private readonly int _maxCapacity;
        private readonly TimeSpan _rotatingInterval;
        //in _cache these are saved, now automatically flushed to database
        private int _totalItems;

        private IFlowCorrelationDAL _flowCorrelationDAL;

        /// <summary>
        /// Also used as the lock object for both flush lists and _flushCurrentCacheSize.
        /// </summary>
        private List<int> _autoflushlistUpdate; // list of ips for update
        private List<int> _autoflushlistUnknown; // list of ips for insert
        /// <summary>
        /// Set after each enqueue in FlushActiveBucket. It auto-resets, so several sets before the
        /// worker wakes produce one wake; this is why the worker keeps draining until the queue
        /// count reaches zero.
        /// </summary>
        private AutoResetEvent _newDataInFlushQueueEvent;
        private Thread _autoflushworkthread;

        /// <summary>
        /// Filled by UpdateItem and UnknownItem. Emptied into the flush lists when a bucket reaches
        /// _ipCacheAdditionalBucketSize entries, and on every rotation.
        /// </summary>
        private Dictionary<int, object> _fullcacheUpdateBucket;  // list of ips for update
        private Dictionary<int, object> _unknownItemsBucket;  // list of ips for insert      
        private readonly int _ipCacheAdditionalBucketSize;
        /// <summary>
        /// Number of rotations that flush only the last generation between full flushes of every
        /// generation.
        /// </summary>
        private readonly int _flushCachePerRotationCount;
        private readonly int _flushMaxSize;
        /// <summary>
        /// Total entries in both flush lists. FlushActiveBucket increases it and the worker
        /// decreases it after each batch, both under the flush-list lock.
        /// </summary>
        private long _flushCurrentCacheSize;
        /// <summary>
        /// Counts rotations since the last full flush; ClearCache compares it with
        /// _flushCachePerRotationCount.
        /// </summary>
        private int _flushCounter;

        /// <summary>
        /// Uses the configured slot count and a new FlowCorrelationDAL.
        /// </summary>
        public IPAddressCache() : this(SlotCount, new FlowCorrelationDAL())
        {
        }

        /// <summary>
        /// With slots above zero, starts the worker thread and the rotation timer. The timer's due
        /// time is 0, so the first rotation runs immediately. With zero slots nothing starts and
        /// Update returns false.
        /// </summary>
        public IPAddressCache(int slots, IFlowCorrelationDAL flowCorrelationDAL)
        {
            if (flowCorrelationDAL == null)
            {
                throw new ArgumentNullException("flowCorrelationDAL");
            }

            _initialCapacity = InitialCapacity;

            _slots = slots;
            // TimeSpan takes days, hours, minutes and seconds, so the setting is in minutes,
            // default 4. With 4 slots, an address that is not seen again is dropped 3 to 4
            // rotations after insertion, 12 to 16 minutes, or later if rotations are skipped.
            _rotatingInterval = new TimeSpan(0, 0, RotatingInterval, 0);

            _flowCorrelationDAL = flowCorrelationDAL;

            _ipCacheAdditionalBucketSize = IPCacheAdditionalBucketSize;

            _flushCachePerRotationCount = IPCacheFlushPerRotationCount;

            _flushMaxSize = IPCacheFlushMaxCapacity;

            _maxCapacity = _slots != 0 ? IPCacheMaxCapacity : 0;

            _fullcacheUpdateBucket = new Dictionary<int, object>(_ipCacheAdditionalBucketSize);
            _unknownItemsBucket = new Dictionary<int, object>(_ipCacheAdditionalBucketSize);

            if (_slots > 0)
            {
                _cache = new List<Dictionary<int, object>>(slots);
                _cache.Add(new Dictionary<int, object>(_initialCapacity));

                _autoflushlistUpdate = new List<int>(_initialCapacity); 
                _autoflushlistUnknown = new List<int>(_initialCapacity);
                _newDataInFlushQueueEvent = new AutoResetEvent(false);
                _autoflushworkthread = new Thread(WorkThread_FlushActiveIP);
                _autoflushworkthread.Name = "IPAddressCache - AutoFlushWorkThread";
                LocaleHelper.UseUICultureFromConfiguration(_autoflushworkthread);
                _autoflushworkthread.Start();

                _timer = new Timer(ClearCache, null, 0, (int)_rotatingInterval.TotalMilliseconds);

                _log.Info("IP address cache slot size: " + _slots);
                _log.InfoFormat("IP address cache rotating interval: {0} mins", _rotatingInterval.TotalMinutes);
            }
            else
            {
                _log.Info("IP address cache disabled.");
            }
        }

        private static int InitialCapacity
        {
            get { return Settings.GetInt("ipAddressCache", "initCapacity", 60000); }
        }

        /// <summary>
        /// Used by the worker only when DatabaseDefaultTransactionPortion is 0.
        /// </summary>
        private static int FlushBucketSize
        {
            get { return Settings.GetInt("ipAddressCache", "flushBucketSize", 50000); }
        }

        private static int SlotCount
        {
            get { return Settings.GetInt("ipAddressCache", "slots", 4); }
        }

        private static int RotatingInterval
        {
            get { return Settings.GetInt("ipAddressCache", "rotatingInterval", 4); }
        }

        private static int IPCacheAdditionalBucketSize
        {
            get { return Settings.GetInt("ipAddressCache", "ipCacheAdditionalBucketSize", 5000); }
        }

        private static int IPCacheFlushPerRotationCount
        {
            get { return Settings.GetInt("ipAddressCache", "ipCacheFlushPerRotationCount", 12); }
        }

        /// <summary>
        /// This is maximum in memory cached size of IP address cache. After reaching this point,
        /// the last cached bucket is flushed. Be sure that your MaxCapacity > MaxFlushCapacity, otherwise you can lose information
        /// </summary>
        private static int IPCacheMaxCapacity
        {
            get { return Settings.GetInt("ipAddressCache", "maxCapacity", 2000000); }
        }

        /// <summary>
        /// This is maximum queue for flushing the records into database.
        /// </summary>
        private static int IPCacheFlushMaxCapacity
        {
            get { return Settings.GetInt("ipAddressCache", "maxFlushCapacity", 2000000); }
        }

        /// <summary>
        /// Counts addresses held in the generations only; the pending buckets and flush lists are
        /// not included.
        /// </summary>
        public int Count
        {
            get
            {
                lock (SyncObject)
                {
                    return _totalItems;
                }
            }
        }

        /// <summary>
        /// Read under the flush-list lock because the worker changes this value from its own
        /// thread.
        /// </summary>
        public long FlushQueueCount
        {
            get{
                lock(_autoflushlistUpdate){
                    return _flushCurrentCacheSize;
                }
            }
        }

        /// <summary>
        /// Strictly greater than the maximum; a queue exactly at the maximum does not count as
        /// over.
        /// </summary>
        public bool FlushQueueOverLimit { get { return FlushQueueCount > _flushMaxSize; } }

        public event EventHandler<FlushQueueCrossLimitEventArgs> FlushQueueCrossLimitEventHandler;

        /// <summary>
        /// Handlers run on the caller's thread. When called from FlushActiveBucket or the worker,
        /// that thread holds the flush-list lock.
        /// </summary>
        public void FireFlushQueueCrossLimit(bool overLimit)
        {
            if (FlushQueueCrossLimitEventHandler != null)
            {
                FlushQueueCrossLimitEventHandler(this, new FlushQueueCrossLimitEventArgs(overLimit));
            }
        }

        /// <summary>
        /// The dictionary acts as a set, so a repeated address is stored once. Reaching the bucket
        /// size moves the whole bucket to the insert flush list.
        /// </summary>
        private void UnknownItem(int ip)
        {
            _unknownItemsBucket[ip] = null;
            if (_unknownItemsBucket.Count >= _ipCacheAdditionalBucketSize)
            {
                ForceFlushInsertBucket();
            }
        }

        /// <summary>
        /// Same as UnknownItem, but for the update bucket and the update flush list.
        /// </summary>
        private void UpdateItem(int ip)
        {
            _fullcacheUpdateBucket[ip] = null;
            if (_fullcacheUpdateBucket.Count >= _ipCacheAdditionalBucketSize)
            {
                ForceFlushUpdateBucket();
            }
        }

        /// <summary>
        /// Converts the long address form with IPAddressConvertor before the lookup.
        /// </summary>
        public bool Update(long ip)
        {
            return Update(IPAddressConvertor.IPAddressLongToInt(ip));
        }

        /// <summary>
        /// Returns true only when the address was in no generation. Example: the first call for an
        /// address adds it to generation 0 and returns true. A second call finds it there and
        /// returns false. An address found in an older generation is moved to generation 0 and also
        /// returns false.
        /// </summary>
        public bool Update(int ip)
        {
            // Uses the slot count given at construction, so a disabled cache never queues work.
            if (_slots == 0) return false;

            bool found;
            lock (SyncObject)
            {
                found = Find(ip);
                if (!found)
                {
                    // Below capacity, a new address is cached and queued only as an insert.
                    if (_totalItems < _maxCapacity)
                    {
                        _cache[0].Add(ip, null);
                        _totalItems++;
                    }
                    else
                    {
                        // At capacity, a rotation drops the oldest generation to free room for
                        // later calls. This needs more than two slots and a non-empty last
                        // generation. The current address itself is not cached.
                        if (_slots > 2 && _cache[_cache.Count - 1].Count > 0)
                        {
                            ClearCache(null);
                            _log.Info("IPAddress cache is full. Last bucket was flushed.");
                        }

                        UpdateItem(ip); //knowing there is bunch of records, this item goes as an Update
                    }

                    UnknownItem(ip); //adding item to list of items, which should be made as create
                }
                // Log performance info regardless if we found it to keep the counters accurate through the entire scan process.
                SWPerfMonCounters.SetCounterValue("IP Address Cache Size", Count);
            }
            return !found;
        }

        /// <summary>
        /// Takes SyncObject, which Monitor lets the same thread re-enter, so calls from Update and
        /// ClearCache made under that lock do not block.
        /// </summary>
        public void ForceFlushInsertBucket()
        {
            lock (SyncObject)
            {
                if (_unknownItemsBucket.Count > 0)
                {
                    FlushActiveBucket(_unknownItemsBucket, false);
                    _unknownItemsBucket.Clear();
                }
            }
        }

        public void ForceFlushUpdateBucket()
        {
            lock (SyncObject)
            {
                if (_fullcacheUpdateBucket.Count > 0)
                {
                    FlushActiveBucket(_fullcacheUpdateBucket, true);
                    _fullcacheUpdateBucket.Clear();
                }
            }
        }

        /// <summary>
        /// Generation 0 is checked without moving anything. A hit in an older generation removes
        /// the key there and adds it to generation 0; only the first match is moved. Example with 4
        /// slots: an address in generation 2 moves to generation 0 and survives two more rotations
        /// than it otherwise would.
        /// </summary>
        private bool Find(int ip)
        {
            if (_slots == 0) return false;

            if (_cache[0].ContainsKey(ip)) return true;

            var found = false;
            // Also bounded by _cache.Count, because during warm-up the list holds fewer than
            // _slots generations.
            for (var i = 1; i < _slots && i < _cache.Count; i++)
            {
                found = _cache[i].Remove(ip);
                if (found) break;
            }

            if (found)
            {
                _cache[0][ip] = null;
            }

            return found;
        }

        /// <summary>
        /// Push the list of slots
        /// </summary>
        /// <param name="state"></param>
        private void ClearCache(object state)
        {
            // Runs as the timer callback and on the overflow path in Update. The whole rotation is
            // skipped while the flush queue is over its maximum, so generations stop emptying
            // until the worker catches up. This check happens outside SyncObject.
            if (FlushQueueCount > _flushMaxSize)
            {
                return;
            }

            lock (SyncObject)
            {
                // Before the last generation is discarded, its addresses are queued as updates.
                // Every (_flushCachePerRotationCount + 1)-th rotation queues all generations
                // instead. With the default of 12, rotations 1 to 12 after the cache fills queue
                // only the last generation, and rotation 13 queues all of them and resets the
                // counter.
                if (_slots == _cache.Count)
                {
                    if (_flushCounter == _flushCachePerRotationCount)
                    {
                        for (int i = 0; i < _cache.Count; i++)
                        {
                            FlushActiveBucket(_cache[i], true);    
                        }
                    
                        _flushCounter = 0;
                    }
                    else
                    {
                        FlushActiveBucket(_cache[_slots - 1], true);
                        _flushCounter++;
                    }
                }

                // Warm-up: a new empty generation goes in front until the list reaches _slots.
                if (_cache.Count < _slots)
                {
                    var first = new Dictionary<int, object>(_initialCapacity);
                    _cache.Insert(0, first);
                    if(_log.IsDebugEnabled) _log.DebugFormat("intotal {0} ips in cache", _totalItems);
                }
                else if (_slots == 1)
                {
                    // special case for only one bucket
                    if (_log.IsDebugEnabled) _log.DebugFormat("Clearing out {0} ips.", _cache[0].Count);
                    _cache[0].Clear();
                    _totalItems = 0;
                }
                else
                {
                    // The oldest generation is removed, emptied and reused as the new generation
                    // 0, so once the list is full no dictionary is allocated per rotation.
                    int lastSlot = _slots - 1;
                    var last = _cache[lastSlot];
                    _cache.RemoveAt(lastSlot);
                    _totalItems -= last.Count;
                    if (_log.IsDebugEnabled)
                    {
                        _log.DebugFormat("Clearing out {0} ips.", last.Count);
                        _log.DebugFormat("Total {0} ips in cache", _totalItems);
                    }

                    last.Clear();
                    _cache.Insert(0, last);
                }

                // Pending buckets are flushed on every rotation, so addresses below the bucket
                // size wait at most one interval unless rotations are skipped.
                ForceFlushUpdateBucket();
                ForceFlushInsertBucket();
                SWPerfMonCounters.SetCounterValue("IP Address Cache Size", Count);
            }
        }


        /// <summary>
        /// Copies the keys into the update or insert flush list, so the caller can clear or reuse
        /// the dictionary afterwards.
        /// </summary>
        private void FlushActiveBucket(Dictionary<int, object> list, bool update)
        {
            var count = list.Count;
            if (count == 0)
            {
                return;
            }

            lock (_autoflushlistUpdate)
            {
                if (update)
                {
                    SWPerfMonCounters.IncrementCounter("IP Address Cache Size To Update", count);
                    foreach (var ip in list)
                    {
                        _autoflushlistUpdate.Add(ip.Key);
                    }
                }
                else
                {
                    SWPerfMonCounters.IncrementCounter("IP Address Cache Size To Insert", count);
                    foreach (var ip in list)
                    {
                        _autoflushlistUnknown.Add(ip.Key);
                    }
                }
                _flushCurrentCacheSize += count;

                // Raised on every enqueue that leaves the queue above the maximum, not only on the
                // first crossing.
                if (FlushQueueOverLimit)
                {
                    FireFlushQueueCrossLimit(true);
                }
            }
            // Wakes the worker. Signalling outside the lock is enough because the worker re-reads
            // the lists under the lock.
            _newDataInFlushQueueEvent.Set();
        }

        /// <summary>
        /// Runs until the shutdown event wins WaitAny (index 0). Each new-data signal (index 1)
        /// drains the flush lists completely.
        /// </summary>
        private void WorkThread_FlushActiveIP(object state)
        {
            var waitArray = new WaitHandle[] { AppContext.ShuttingDownEvent, _newDataInFlushQueueEvent };
            int internalFlushBucketSize = Settings.DatabaseDefaultTransactionPortion;
            // A transaction portion of 0 falls back to FlushBucketSize, default 50000, as the
            // batch size.
            int localFlushBucketSize = internalFlushBucketSize == 0 ? FlushBucketSize : internalFlushBucketSize;
            // Exposes each int as the IPAddressSort column, converted back to its long form.
            var accessor = new SingleTypeAccessor<int>("IPAddressSort", ip => IPAddressConvertor.IPAddressIntToLong(ip));

            while (WaitHandle.WaitAny(waitArray) == 1)
            {
                int[] accumulator = new int[localFlushBucketSize];
                int accCount = 0;
                bool updateOperation = true;
                
                int opCountDebugUpdate = 0;
                int opCountDebugInsert = 0;
  
                do // repeat until there is data in list to flush
                {
                    // Each pass takes up to one batch and prefers the update list; inserts are
                    // taken only when no updates are waiting. Example with a batch of 50000 and
                    // 120000 updates queued: passes take 50000, 50000 and 20000, and then inserts
                    // start.
                    updateOperation = true;
                    lock (_autoflushlistUpdate)
                    {
                        accCount = 0;
                        if (_autoflushlistUpdate.Count != 0)
                        {
                            accCount = Math.Min(localFlushBucketSize, _autoflushlistUpdate.Count);
                            _autoflushlistUpdate.CopyTo(0, accumulator, 0, accCount);
                            _autoflushlistUpdate.RemoveRange(0, accCount);
                        } 
                        else if (_autoflushlistUnknown.Count != 0)
                        {
                            accCount = Math.Min(localFlushBucketSize, _autoflushlistUnknown.Count);
                            _autoflushlistUnknown.CopyTo(0, accumulator, 0, accCount);
                            _autoflushlistUnknown.RemoveRange(0, accCount);
                            updateOperation = false;
                        }
                        else //no more data to flush => nothing to process
                        {
                            // In a do-while, continue jumps to the loop condition, so the loop
                            // ends once FlushQueueCount is 0.
                            continue;
                        }
                    }
                 
                    // flushing by bucket sizes
                
                    using (var reader = new EnumerableDataReader<int>(accessor, accumulator, internalFlushBucketSize, accCount))
                    {
                        // The reader gets the raw portion setting and the batch count, and the DAL
                        // is called once per portion until NextPortion returns false. On an
                        // exception the error is logged and the batch is not put back, because it
                        // was already removed from the list.
                        try
                        {
                            do
                            {
                                if (updateOperation)
                                {
                                    _flowCorrelationDAL.UpdateActiveEndpoints(reader);
                                }
                                else
                                {
                                    _flowCorrelationDAL.InsertActiveEndpoints(reader, Settings.NameResolvingEnabled);
                                }
                            } while (reader.NextPortion());

                            if (updateOperation)
                            {
                                opCountDebugUpdate += accCount;
                            }
                            else
                            {
                                opCountDebugInsert += accCount;
                            }
                        }
                        catch (Exception ex)
                        {
                            _log.ErrorFormat("Error in FlushActiveIP (row cnt={0}: ",ex, accCount);
                        }
                    }

                    lock (_autoflushlistUpdate)
                    {
                        // The queue size is reduced whether or not the write succeeded.
                        SWPerfMonCounters.DecrementCounter(updateOperation ? "IP Address Cache Size To Update" : "IP Address Cache Size To Insert", accCount);
                        bool overQueue = FlushQueueOverLimit;
                        _flushCurrentCacheSize -= accCount;

                        // Reports only the change from over to not over. Example with a maximum of
                        // 2000000: 2010000 are queued, a batch of 50000 leaves 1960000, and the
                        // false event is raised once.
                        if (overQueue && FlushQueueOverLimit == false)
                        {
                            FireFlushQueueCrossLimit(false);
                        }
                    }

                    // Running totals are logged at Info each time they pass 300000 and are then
                    // reset. Any remainder is logged at Debug after the queue drains.
                    if (opCountDebugInsert > 300000 )
                    {
                        _log.InfoFormat("Inserted {0} active ip addresses to NetflowEndpoints", opCountDebugInsert);
                        opCountDebugInsert = 0;
                    }
                    if (opCountDebugUpdate > 300000)
                    {
                        _log.InfoFormat("Refreshed {0} active ip addresses in NetflowEndpoints", opCountDebugUpdate);
                        opCountDebugUpdate = 0;
                    }
                }
                while (FlushQueueCount != 0);

                if (opCountDebugInsert != 0)
                {
                    _log.DebugFormat("Inserted {0} active ip addresses to NetflowEndpoints", opCountDebugInsert);
                }

                if (opCountDebugUpdate != 0)
                {
                    _log.DebugFormat("Refreshed {0} active ip addresses in NetflowEndpoints", opCountDebugUpdate);
                }
            }
        }
    }
}
