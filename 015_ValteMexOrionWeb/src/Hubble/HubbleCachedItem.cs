/*
 * Holds one request's captured data and stores it in the ASP.NET runtime cache under a prefix plus
 * its RequestId, with a five-minute absolute expiry and low priority. Items are read back by id or
 * enumerated by scanning the whole cache for the prefix.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Web;
using System.Web.Caching;
using System.Web.UI;

namespace ValteMex.Orion.Web.Hubble
{
    public class HubbleCachedItem
    {
        private const string _cacheKey = ":hubble:";

        public Guid RequestId { get; set; }
        public string Name { get; set; }
        public string User { get; set; }
        public string JsonData { get; set; }
        public Int64 RequestDuration { get; set; }
        public DateTime Timestamp { get; set; }

        public void AddToRuntimeCache()
        {
            Timestamp = DateTime.Now;
            // Cache.Add leaves an existing entry with the same key in place, so only the first add
            // for a RequestId is stored.
            HttpRuntime.Cache.Add(
                string.Format("{0}{1}", _cacheKey, RequestId),
                this,
                null,
                DateTime.Now.AddMinutes(5),
                Cache.NoSlidingExpiration,
                CacheItemPriority.Low,
                null);
        }

        public static HubbleCachedItem LoadFromCache(Guid id)
        {
            return HttpRuntime.Cache[string.Format("{0}{1}", _cacheKey, id)] as HubbleCachedItem;
        }

        public static IEnumerable<HubbleCachedItem> LoadAll()
        {
            // Every cache entry is visited; an entry with the prefix that is not a
            // HubbleCachedItem is yielded as null.
            foreach (DictionaryEntry pair in HttpRuntime.Cache)
            {
                if (pair.Key.ToString().StartsWith(_cacheKey))
                    yield return pair.Value as HubbleCachedItem;
            }
        }
    }
}
