using System;
using System.Collections.Generic;
using System.Linq;

namespace ValteMex.IPAM.Client.Caching
{
    /// <summary>
    /// Defines the Internal Status Cache
    /// </summary>
    public class InternalStatusCache
    {
        /// <summary>
        /// Process-wide singleton mapping names to status strings for a limited time; all state is
        /// guarded by this static lock.
        /// </summary>
        private static readonly Object _syncLock = new Object();
        private static InternalStatusCache _instance = null;

        private Dictionary<string, string> _cache;
        private DateTime _lastRefresh;
        private TimeSpan _cacheDuration;

        /// <summary>
        /// InternalStatusCache constructor.
        /// </summary>
        protected InternalStatusCache()
        {
            _lastRefresh = DateTime.MinValue;
            // Entries go stale one minute after each store unless CacheDuration is changed.
            _cacheDuration = TimeSpan.FromMinutes(1);
            _cache = null;
        }

        /// <summary>
        /// Gets the only instance of cache.
        /// Thread safe.
        /// </summary>
        /// <returns></returns>
        public static InternalStatusCache GetInstance()
        {
            lock (_syncLock)
            {
                if (_instance == null)
                    _instance = new InternalStatusCache();
                return _instance;
            }
        }

        /// <summary>
        /// Length of time cached data is considered valid
        /// </summary>
        public TimeSpan CacheDuration 
        { 
            get { lock (_syncLock) { return _cacheDuration; } } 
            set { lock (_syncLock) { _cacheDuration = value; } } 
        }
        /// <summary>
        /// DateTime of last update to this cache
        /// </summary>
        public DateTime LastRefresh
        {
            get { lock (_syncLock) { return _lastRefresh; } }
        }

        /// <summary>
        /// True if cached data is still valid.  Deletes cache if data
        /// is no longer valid.
        /// </summary>
        public bool IsValid
        {
            get
            {
                lock (_syncLock)
                {
                    if (_cache == null)
                        return false;

                    // The cache is fresh only before lastRefresh plus the duration. With a 1
                    // minute duration, data stored at 10:00:00 is discarded on the first check at
                    // or after 10:01:00.
                    var expiresAt = _lastRefresh.Add(_cacheDuration);
                    if (expiresAt <= DateTime.Now)
                    {
                        // An expired check drops the stored map, so later reads miss until the
                        // setter stores a new one.
                        _cache = null;
                        return false;
                    }
                    // Its ok
                    return true;
                }
            }
        }

        /// <summary>
        /// Gets a copy of cached data.  Will return null if the data is invalid, i.e. past _lastRefresh + _cacheDuration
        /// Sets the cache's data.
        /// </summary>
        public Dictionary<string, string> Cache
        {
            get
            {
                lock (_syncLock)
                {
                    if (!IsValid)
                        return null;

                    // The copy ignores key case, so lookups on the returned dictionary are
                    // case-insensitive even if the stored map is not.
                    var copy = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                    foreach (var x in _cache)
                        copy[x.Key] = x.Value;
                    return copy;
                }
            }

            set
            {
                lock (_syncLock)
                {
                    // The stored dictionary keeps its own key comparer, which GetCachedEntry uses
                    // for lookups. Storing null stamps the time but leaves the cache invalid.
                    _cache = value;
                    _lastRefresh = DateTime.Now;
                }
            }
        }

        /// <summary>
        /// Gets a particular entry from the cache
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public string GetCachedEntry(string name)
        {
            lock (_syncLock)
            {
                // IsValid re-enters the same lock, which Monitor allows on the owning thread, and
                // may clear expired data first.
                if (!IsValid)
                    return null;

                string value = null;
                // A missing key leaves value as null, so callers cannot tell an absent name from
                // an invalid cache.
                _cache.TryGetValue(name, out value);
                return value;
            }
        }

        /// <summary>
        /// Flushes cached data.
        /// </summary>
        public void Invalidate()
        {
            lock (_syncLock)
            {
                _cache = null;
                // Resetting to MinValue makes LastRefresh show that no load has happened since the
                // flush.
                _lastRefresh = DateTime.MinValue;
            }
        }
    }
}
