using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.IPAM.BusinessObjects;
using ValteMex.IPAM.Client.BusinessLayerProxy;

namespace ValteMex.IPAM.Client.Caching
{
    /// <summary>
    /// Settings Cache
    /// </summary>
    public class GlobalSettingCache
    {
        private Dictionary<string, Setting> _cache;
        private DateTime _lastRefresh;
        private TimeSpan _cacheDuration;

        #region Singleton pattern
        /// <summary>
        /// One lock guards both creation of the instance and every cached field.
        /// </summary>
        private static object _syncLock = new object();
        private static GlobalSettingCache _instance = null;

        protected GlobalSettingCache()
        {
            _lastRefresh = DateTime.MinValue;
            // Entries live one minute by default after each assignment of Cache.
            _cacheDuration = TimeSpan.FromMinutes(1.0);
            _cache = null;
        }

        public static GlobalSettingCache GetInstance()
        {
            lock(_syncLock)
            {
                if (_instance == null)
                    _instance = new GlobalSettingCache();

                return _instance;
            }
        }
        #endregion

        public TimeSpan CacheDuration 
        {
            get
            {
                lock (_syncLock)
                {
                    return _cacheDuration;
                }
            }
            set 
            {
                lock (_syncLock)
                {
                    _cacheDuration = value;
                }
            }
        }

        /// <summary>
        /// When the cache was last refreshed
        /// </summary>
        public DateTime LastRefresh 
        {
            get
            {
                lock (_syncLock)
                {
                    return _lastRefresh;
                }
            }
        }

        /// <summary>
        /// Whether the cache has anything useful in it.  If the cache is empty (null) or if the timer
        /// indicates that it's time, then the cache will flush itself.
        /// </summary>
        public bool IsValid
        {
            get 
            {
                lock (_syncLock)
                {
                    if (_cache == null)
                        return false;

                    DateTime expiry = _lastRefresh.Add(_cacheDuration);
                    // Reading IsValid has a side effect: an expired cache is dropped here.
                    if (expiry <= DateTime.Now)
                    {
                        _cache = null;
                        return false;
                    }
                    return true;
                }
            }
        }

        public static string GetKey(SettingCategory category, string name)
        {
            // The + binds before ??, so the null fallback never applies; a null name just yields
            // "Category;".
            return category.ToString() + ";" + name ?? "";
        }

        /// <summary>
        /// The whole thing, or null if we're not initialized.
        /// </summary>
        public Dictionary<string, Setting> Cache
        {
            get 
            {
                lock (_syncLock)
                {
                    // Refuses to deal with a cache that hasn't been initialized
                    if (!IsValid)
                        return null;

                    // Callers get a case-insensitive copy with cloned settings, so changes to it
                    // never reach the cache.
                    Dictionary<string, Setting> ret = new Dictionary<string, Setting>(
                        StringComparer.OrdinalIgnoreCase);
                    foreach (var kvp in _cache)
                        ret.Add(kvp.Key, kvp.Value.Clone() as Setting);
                    
                    return ret;
                }
            }
            internal set
            {
                lock (_syncLock)
                {
                    _cache = value;
                    // Setting the cache restarts the expiry clock.
                    _lastRefresh = DateTime.Now;
                }
            }
        }

        /// <summary>
        /// Get an item from the cache.  Returns the specific object, with category and name same,
        /// or null otherwise.
        /// </summary>
        /// <param name="category">Search for this category</param>
        /// <param name="name">Search for this name</param>
        /// <returns></returns>
        public Setting GetCachedEntry(SettingCategory category, string name)
        {
            lock (_syncLock)
            {
                if (!IsValid)
                    return null;

                Setting ret = null;
                // This lookup uses the stored dictionary's own comparer, which may differ from the
                // copy's case-insensitive one.
                if (!_cache.TryGetValue(GetKey(category, name), out ret) || ret == null)
                    return null;

                // A clone is returned so callers cannot alter the cached entry.
                return ret.Clone() as Setting;
            }
        }

        /// <summary>
        /// The complete cache may remain as-is, but container(s) might best know if they want 
        /// to start again.
        /// </summary>
        public void Invalidate()
        {
            lock (_syncLock)
            {
                _cache = null;
                // MinValue makes any later expiry check fail until Cache is set again.
                _lastRefresh = DateTime.MinValue;
            }
        }
    }
}
