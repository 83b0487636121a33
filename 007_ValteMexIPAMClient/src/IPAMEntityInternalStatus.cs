using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;

using ValteMex.IPAM.BusinessObjects;
using ValteMex.IPAM.Contract.Service;
using System.ServiceModel;
using ValteMex.IPAM.Client.Caching;

namespace ValteMex.IPAM.Client
{
    /// <summary>
    /// Provide entity actions for the corresponding business objects
    /// </summary>
    public class IPAMEntityInternalStatus: ProxyEntity<IIpamInternalStatusProxy>
    {
        internal IPAMEntityInternalStatus( IpamClientProxy proxy ) : base( proxy ) { }

        private Dictionary<string, string> InternalGetAll()
        {
            Dictionary<string, string> tmp = BizLayer.GetAll();
            // The copy makes name lookups case-insensitive. Two keys that differ only by case
            // would make Add throw.
            Dictionary<string, string> ret = new Dictionary<string, string>( StringComparer.OrdinalIgnoreCase );
            foreach ( string key in tmp.Keys )
            {
                ret.Add( key, tmp[key] );
            }
            return ret;
        }

        /// <summary>
        /// Ensures that the cache is freshened if necessary
        /// </summary>
        public void EnsureCache( bool forceRefesh )
        {
            InternalStatusCache cache = InternalStatusCache.GetInstance();
            // A forced refresh drops the cache first, so the fetch below always runs.
            if ( forceRefesh )
                cache.Invalidate();
            if ( cache.IsValid )
                return;
            cache.Cache = InternalGetAll();
        }

        /// <summary>
        /// returns an Dictionary of name -> value for all internal status values
        /// </summary>
        public Dictionary<string, string> GetAll()
        {
            InternalStatusCache cache = InternalStatusCache.GetInstance();
            Dictionary<string, string> lccopy = cache.Cache;
            if ( lccopy != null )
                return lccopy;

            Dictionary<string, string> ret = InternalGetAll();
            cache.Cache = ret;      // throw it in the cache...
            // If the cache declined to store the value, for example after expiring at once, the
            // fresh copy is returned instead.
            return cache.Cache ?? ret;  // return whatever the cache says...
        }

        /// <summary>
        /// retrieves an internal status value by name -- null if the name doesn't exist
        /// </summary>
        public string Get( string Name )
        {
            if ( Name == null )
                throw new ArgumentNullException( "Name" );

            // This may fetch every value from the service when the cache is stale, and the result
            // is then served from the cache.
            EnsureCache( false );

            InternalStatusCache cache = InternalStatusCache.GetInstance();

            return cache.GetCachedEntry( Name );
        }

        /// <summary>
        /// Gets / Sets the length of time the all status values are cached in this proxy object.
        /// </summary>
        public static TimeSpan GetAllCacheDuration
        {
            get
            {
                return InternalStatusCache.GetInstance().CacheDuration;
            }
            set
            {
                InternalStatusCache.GetInstance().CacheDuration = value;
            }
        }
    }
}
