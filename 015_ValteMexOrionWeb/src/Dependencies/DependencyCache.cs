using System;
using System.Collections.Generic;

namespace ValteMex.Orion.Web.Dependencies
{
    /// <summary>
    /// The dependencies already found for net objects (e.g. "N:5"), kept until a group they rest on
    /// has changed since they were found.
    /// </summary>
    public static class DependencyCache
    {
        private static readonly Dictionary<string, List<DependencyCacheItem>> _items =
            new Dictionary<string, List<DependencyCacheItem>>(StringComparer.OrdinalIgnoreCase);

        public static void Add(DependencyCacheItem item)
        {
            lock (_items)
            {
                List<DependencyCacheItem> items;
                if (!_items.TryGetValue(item.NetObject, out items))
                    _items[item.NetObject] = items = new List<DependencyCacheItem>();
                items.RemoveAll(i => i.DependencyId == item.DependencyId);
                items.Add(item);
            }
        }

        /// <summary>True when the net object has dependencies cached that are still current; stale ones are dropped.</summary>
        public static bool CacheContains(string netObject)
        {
            List<DependencyCacheItem> items;
            lock (_items)
            {
                if (!_items.TryGetValue(netObject, out items))
                    return false;
                items = new List<DependencyCacheItem>(items);
            }

            // ShouldUpdate asks the information service, so it runs outside the lock
            List<DependencyCacheItem> stale = items.FindAll(i => i.ShouldUpdate);
            lock (_items)
            {
                List<DependencyCacheItem> cached;
                if (_items.TryGetValue(netObject, out cached))
                {
                    cached.RemoveAll(stale.Contains);
                    if (cached.Count == 0)
                        _items.Remove(netObject);
                }
            }
            return items.Count > stale.Count;
        }
    }
}
