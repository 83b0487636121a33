using System;
using System.Data.SqlClient;
using System.Net;
using ValteMex.Netflow.Common;
using ValteMex.Orion.Common;
using ValteMex.Logging;

namespace ValteMex.Netflow.Web.DNS
{
	/// <summary>
	/// Summary description for DnsCache. Defines set of methods for manipulation with 
	/// ON-DEMAND DNS cache.
	/// </summary>
	public class DnsCache
	{
        private IDnsResolver _resolver;
        private ICacheBlock<string, IDnsResult> _cache;

        // -------- singelton
        protected static readonly DnsCache _instance;

        /// <summary>
        /// Builds the single shared cache instance: three rotating blocks of up to 1000 entries
        /// each, with hits not extending an entry's lifetime.
        /// </summary>
        static DnsCache()
        {
            var cacheSetting = new CacheBlockSetting();
            cacheSetting.MaxSize = 1000; // initial max size for internal blocks
            cacheSetting.BlockInitialSize = 100;
            cacheSetting.MaxBlocks = 3; // internal cache size
            cacheSetting.RotationInterval = 4;
            cacheSetting.KeepAliveOnHit = false; // disable keep-alive

            var c = new CacheBlock<string,IDnsResult>("DNSCache", cacheSetting);

            var r = new DnsResolver();

            _instance = new DnsCache(r, c);
        }

		/// <summary>
		/// Constructor. INTERNAL!!!
		/// </summary>
		/// <param name="resolver">Resolver for methods uncached calls</param>
		/// <param name="cache">Cache implementation for getters and setters</param>
        protected DnsCache(IDnsResolver resolver, ICacheBlock<string, IDnsResult> cache)
		{
			if (resolver == null) throw new ArgumentNullException("resolver");
            if (cache == null) throw new ArgumentNullException("cache");

		    _resolver = resolver;
            _cache = cache;

		    // The handlers are empty, so subscribing has no effect beyond registration.
		    cache.OnNewItem += this.CacheBlockOnNewItem;
		    cache.OnDropBlock += this.CacheBlockOnDropBlock;

		}
		
        /// <summary>
        /// Get cache instance
        /// </summary>
        public static DnsCache Instance
        {
            get { return _instance; }
        }

		/// <summary>
		/// True only for a string that parses as an IP address; null or empty returns false.
		/// </summary>
		public static bool NeedResolve(string hostname)
		{
			if (String.IsNullOrEmpty(hostname))
			{
				return false;
			}
			IPAddress ip;
			return IPAddress.TryParse(hostname, out ip);
		}

        private void CacheBlockOnNewItem(object sender, CacheBlockNewItemEventArgs args)
        {
        }

        private void CacheBlockOnDropBlock(object sender, CacheBlockDropBlockEventArgs args)
        {
        }


        /// <summary>
        /// Returns DnsResult from the cache
        /// </summary>
        public bool TryGet(string ipAddress, out IDnsResult result)
        {
			result = null;

			// When the cache is disabled, every lookup reports a miss and result stays null.
			if (!this.Enabled)
				return false;

            return _cache.TryGet(ipAddress, out result);
        }

        /// <summary>
        /// Check if the ipAddress is in the cache
        /// </summary>
		public bool Exist(string ipAddress)
		{
			if (!this.Enabled)
				return false;
            
			return _cache.Exist(ipAddress);
		}

		/// <summary>
		/// Resolve an ip address. First call will resolve the ip address in synchronous way and
		/// will add result to the cache. Others calls will take a result from the cache.
		/// The resolving result is always available when the method is finished.
		/// </summary>
		/// <param name="ipAddress">Ip address in string format. For example: "10.10.10.10"</param>
		/// <param name="result">Dns resolving result</param>
		public void Resolve(string ipAddress, out IDnsResult result)
		{
			if (TryGet(ipAddress, out result))
				return;
            
            // Resolves synchronously on a miss; the result is cached only while the cache is
            // enabled.
            _resolver.Resolve(ipAddress, out result);

            if (!this.Enabled)
                return;


            // add to cache
            _cache.Add(ipAddress, result);
		}

        

	    /// <summary>
		/// Remove ip from the cache
		/// </summary>
		/// <param name="ipAddress"></param>
		public void Remove(string ipAddress)
		{
            // Removes the entry even when the cache is disabled.
            _cache.Remove(ipAddress);
		}

        /// <summary>
        /// Check wheter the DNS cache is enabled in the configuration
        /// </summary>
        public bool Enabled
        {
            // Read on every call, so switching the setting takes effect without a restart.
            get { return GlobalSettingsDALCached.DnsOnDemandServerCacheEnabled; }
        }
	}
}
