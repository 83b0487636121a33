using ValteMex.IPAM.BusinessObjects;
using System;
using System.Collections.Generic;

namespace ValteMex.IPAM.Client.Caching
{
#pragma warning disable 1591
    /// <summary>
    /// Process-wide singleton holding attribute definitions for a limited time; every field is read
    /// and written under the static lock.
    /// </summary>
    public class AttrDefineCache
    {
        private static readonly Object _syncLock = new Object();
        private static AttrDefineCache _instance = null;

        private List<AttrDefine> _cache;
        private DateTime _lastRefresh;
        private TimeSpan _cacheDuration;

        /// <summary>
        /// AttrDefineCache constructor.
        /// </summary>
        protected AttrDefineCache()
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
        public static AttrDefineCache GetInstance()
        {
            lock (_syncLock)
            {
                if (_instance == null)
                    _instance = new AttrDefineCache();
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

                    // The cache is fresh only before lastRefresh plus the duration, so a zero
                    // duration makes every read a miss. With a 1 minute duration, data stored at
                    // 10:00:00 is discarded on the first check at or after 10:01:00.
                    var expiresAt = _lastRefresh.Add(_cacheDuration);
                    if (expiresAt <= DateTime.Now)
                    {
                        // An expired check drops the stored list, so later reads miss until the
                        // setter stores a new list.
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
        public List<AttrDefine> Cache
        {
            get
            {
                lock (_syncLock)
                {
                    // IsValid takes the same lock again; this works because Monitor locks are
                    // re-entrant on the owning thread.
                    if (!IsValid)
                        return null;

                    var copy = new List<AttrDefine>();
                    // Each element is cloned so callers can change the returned list without
                    // touching the shared copy.
                    foreach (var x in _cache)
                        copy.Add(x.Clone() as AttrDefine);
                    return copy;
                }
            }

            set
            {
                lock (_syncLock)
                {
                    // Storing null still stamps the refresh time, but IsValid stays false until a
                    // non-null list is stored.
                    _cache = value;
                    _lastRefresh = DateTime.Now;
                }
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
#pragma warning restore 1591
}
