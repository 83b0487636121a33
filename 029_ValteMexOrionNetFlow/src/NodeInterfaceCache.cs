/*
 * Resolves a node ID and interface index to a NodeInterfaceID. A hit is served from an in-memory
 * dictionary; a miss falls back in turn to the interfaces DAL, a node-level ID for index 0, a
 * DAL-inserted unmanaged interface, or a locally built ID. The constructor preloads the dictionary
 * from the DAL. CleanupInterfaceIDExpired later drops entries not used recently, and
 * UpdateInterfaceState resyncs entries with the DAL. One ReaderWriterLock guards both
 * dictionaries: scans run under a reader lock and upgrade to a writer lock only to mutate or swap,
 * so AddToCache must cope with a reader lock already being held.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Logging;

namespace ValteMex.Orion.NetFlow
{
    internal class NodeInterfaceCache : INodeInterfaceCache
    {
        readonly IInterfacesDAL _interfacesDAL;

        /// <summary>
        /// AddToCache stores each NodeInterfaceID as both key and value, so a lookup key returns
        /// the stored instance itself.
        /// </summary>
        Dictionary<NodeInterfaceID, NodeInterfaceID> _cache = new Dictionary<NodeInterfaceID, NodeInterfaceID>();
        /// <summary>
        /// Counts repeated last-resort misses per lookup key: 0 after the first, 1 after the
        /// second, and so on; AddToCache removes an entry when it caches a managed ID under the
        /// same key.
        /// </summary>
        Dictionary<NodeInterfaceID, int> _expiredUnmanagedNodeInterfaceCache = new Dictionary<NodeInterfaceID, int>();

        /// <summary>
        /// Every acquire or upgrade waits at most 10000 ms; on timeout ReaderWriterLock throws
        /// ApplicationException.
        /// </summary>
        System.Threading.ReaderWriterLock readerWriterLock = new System.Threading.ReaderWriterLock();

        public NodeInterfaceCache( IInterfacesDAL interfacesDAL )
        {
            if ( interfacesDAL == null )
            {
                throw new ArgumentNullException( "interfacesDAL" );
            }

            _interfacesDAL = interfacesDAL;

            LoadCache();
        }

        public NodeInterfaceID FindNodeInterface( int nodeID, int interfaceIndex, string nodeIPAddress )
        {
            // Only nonzero node IDs and non-empty addresses proceed; the address is later stamped
            // onto whichever ID gets cached.
            if ( nodeID == 0 )
            {
                throw new ArgumentException( "node ID is invalid", "nodeID" );
            }
			
			if ( string.IsNullOrEmpty( nodeIPAddress ) )
            {
                throw new ArgumentException("ip address is empty", "nodeIPAddress");
			}

            // Held for the whole lookup, including the early returns; AddToCache and the counter
            // update upgrade it temporarily, and the outer finally releases it.
            readerWriterLock.AcquireReaderLock( 10000 );
            NodeInterfaceID result;
            try
            {
                NodeInterfaceID findID = new NodeInterfaceID( nodeID, 0, interfaceIndex);


                //First attempt at pure  cache lookup
                if ( _cache.TryGetValue( findID, out result ) == true )
                {
                    return result;
                }

                //Second attempt a little more complicated
                if ( _interfacesDAL.TryFindNodeInterface( nodeID, interfaceIndex, out result ) == true )
                {
                    AddToCache( result, nodeIPAddress );
                    return result;
                }

                //Third attemt is for ProblemFinder  when interfaceIndex is probably 0
                if ( interfaceIndex == 0 && nodeID != 0 )
                {
                    result = new NodeInterfaceID( nodeID, 0, 0 );
                    AddToCache( result, nodeIPAddress );
                    return result;
                }

      

                //Fourth create unmanaged device if the option is enabled
                if ( ValteMex.Orion.NetFlow.Modes.ProcessUnmanagedNodes == true )
                {
                    result = _interfacesDAL.InsertNodeInterface( nodeID, interfaceIndex, "UnManaged Interface" );
                    AddToCache( result, nodeIPAddress );
                    return result;
                }

               // Fifth generate result manually
                result = new NodeInterfaceID( nodeID, 0, interfaceIndex, true );
                AddToCache( result, nodeIPAddress );

               // AddToCache has already downgraded back to a reader lock, so a second upgrade is
               // needed for the counter; a third miss for the same pair leaves its count at 2.
               System.Threading.LockCookie lockCookie = readerWriterLock.UpgradeToWriterLock( 10000 );
                try
                {
                    if ( _expiredUnmanagedNodeInterfaceCache.ContainsKey( findID ) )
                    {
                        _expiredUnmanagedNodeInterfaceCache[findID]++;
                    }
                    else
                    {
                        _expiredUnmanagedNodeInterfaceCache.Add( findID, 0 );
                    }
                }
                finally
                {
                    readerWriterLock.DowngradeFromWriterLock( ref lockCookie );
                }
            }
            finally
            {
                readerWriterLock.ReleaseReaderLock();
            }
            
           

            return result;
        }


        /// <summary>
        /// Cleanup cache with ignore the whole history. Only InterfaceIDs used in NdInterfaceIDCacheExpireTime are cached.
        /// </summary>
        /// <param name="nodeInterfaceIDCacheExpireTimeMinutes">Time to live in minutes for cache interface managed interfaces</param>
        /// <param name="nodeInterfaceIDCacheExpireTimeMinutesUnManaged">Time to live for cache unmanaged interfaces</param>
        public void CleanupInterfaceIDExpired( TimeSpan nodeInterfaceIDCacheExpireTimeMinutes, TimeSpan nodeInterfaceIDCacheExpireTimeMinutesUnManaged )
        {  
            // An entry survives only if its LastTimeUsed is strictly after the cutoff for its
            // kind: with a 60-minute TTL, one used 30 minutes ago is kept and one used 75 minutes
            // ago is dropped.
            DateTime nowExpire = DateTime.Now.Subtract( nodeInterfaceIDCacheExpireTimeMinutes );
            DateTime nowExpireUnManaged = DateTime.Now.Subtract( nodeInterfaceIDCacheExpireTimeMinutesUnManaged );     
            // Survivors are collected under the reader lock and the new dictionary is swapped in
            // under a brief writer lock, so lock holders see either the old or the new dictionary.
            Dictionary<NodeInterfaceID, NodeInterfaceID> _cacheExpired = new Dictionary<NodeInterfaceID, NodeInterfaceID>( _cache.Count );

            readerWriterLock.AcquireReaderLock( 10000 );
            try
            {
                foreach ( KeyValuePair<NodeInterfaceID, NodeInterfaceID> _NodeInterfaceID in _cache)
                {
                    if ( ( false == _NodeInterfaceID.Value.Unmanaged && _NodeInterfaceID.Value.LastTimeUsed > nowExpire )
                         || ( true == _NodeInterfaceID.Value.Unmanaged && _NodeInterfaceID.Value.LastTimeUsed > nowExpireUnManaged ) )
                    {
                        _cacheExpired.Add( _NodeInterfaceID.Key, _NodeInterfaceID.Value );
                    }
                }

                System.Threading.LockCookie lockCookie = readerWriterLock.UpgradeToWriterLock( 10000 );
                try
                {
                    _cache = _cacheExpired;
                }
                finally
                {
                    readerWriterLock.DowngradeFromWriterLock( ref lockCookie );
                }
            }
            finally
            {
                readerWriterLock.ReleaseReaderLock();
            }

           
        }
        

        /// <summary>
        /// Update cache state because interface can be changed of ignored ->unignored
        /// </summary>
        public void UpdateInterfaceState()
        {
            Dictionary<NodeInterfaceID, NodeInterfaceID> _cacheTemporary = new Dictionary<NodeInterfaceID, NodeInterfaceID>( _cache.Count );
            // The DAL snapshot is fetched before any lock is taken, so the database call does not
            // hold up lookups.
            IDictionary<NodeInterfaceID, NodeInterfaceID> _interfaceIDs = _interfacesDAL.GetAllInterfaces();
            bool isChanged = false;

            readerWriterLock.AcquireReaderLock( 10000 );
            try
            {
                foreach ( KeyValuePair<NodeInterfaceID, NodeInterfaceID> _NodeInterfaceID in _cache)
                {
                    NodeInterfaceID _refreshedInterfaceID = _NodeInterfaceID.Value;

                    // Entries absent from the snapshot are dropped; entries whose Unmanaged flag
                    // or InterfaceId differ take the DAL's instance; the rest are kept as they
                    // are.
                    if ( _interfaceIDs.ContainsKey( _refreshedInterfaceID ) )
                    {
                        NodeInterfaceID _dbInterfaceID = _interfaceIDs[_refreshedInterfaceID];

                        if ( ( _NodeInterfaceID.Value.Unmanaged != _dbInterfaceID.Unmanaged ) ||
                             ( _NodeInterfaceID.Value.InterfaceId != _dbInterfaceID.InterfaceId ) )
                        {
                            _cacheTemporary.Add( _refreshedInterfaceID, _dbInterfaceID );
                            isChanged = true;
                        }
                        else
                        {
                            _cacheTemporary.Add( _refreshedInterfaceID, _NodeInterfaceID.Value );
                        }
                    }
                    else
                    {
                        isChanged = true;
                    }

                }

                // The writer lock is taken only when some entry was dropped or replaced.
                if ( isChanged == true )
                {
                    System.Threading.LockCookie lockCookie = readerWriterLock.UpgradeToWriterLock( 10000 );
                    try
                    {
                        _cache = _cacheTemporary;
                    }
                    finally
                    {
                        readerWriterLock.DowngradeFromWriterLock( ref lockCookie );
                    }
                }
            }
            finally
            {
                readerWriterLock.ReleaseReaderLock();
            }

        }



        private void AddToCache(NodeInterfaceID nodeInterfaceID, string nodeIPAddress)
        {
            nodeInterfaceID.IPAddress = nodeIPAddress;
            
            System.Threading.LockCookie lockCookie = default( System.Threading.LockCookie );
            bool alreadyHoldLock = false;

            // When called from FindNodeInterface the reader lock is held, so it is upgraded;
            // otherwise a writer lock is acquired directly. alreadyHoldLock selects the matching
            // release in finally.
            if ( readerWriterLock.IsReaderLockHeld )
            {
                lockCookie = readerWriterLock.UpgradeToWriterLock( 10000 );
                alreadyHoldLock = true;
            }
            else
            {
                readerWriterLock.AcquireWriterLock( 10000 );
                alreadyHoldLock = false;
            }
            try
            {
                // The indexer overwrites an existing entry instead of throwing on a duplicate key.
                _cache[nodeInterfaceID] = nodeInterfaceID;

                if ( false == nodeInterfaceID.Unmanaged )
                {
                    if ( _expiredUnmanagedNodeInterfaceCache.ContainsKey( nodeInterfaceID ) )
                    {
                        _expiredUnmanagedNodeInterfaceCache.Remove( nodeInterfaceID );
                    }
                }
            }
            finally
            {
                if ( alreadyHoldLock == true )
                    readerWriterLock.DowngradeFromWriterLock( ref lockCookie );
                else
                    readerWriterLock.ReleaseWriterLock();
            }
        }
        
        private void LoadCache()
        {
            IDictionary<NodeInterfaceID, NodeInterfaceID> allInterface = _interfacesDAL.GetAllInterfaces();

            readerWriterLock.AcquireWriterLock( 10000 );
            try
            {
                // The cast succeeds only if the DAL returns a Dictionary, and that same object
                // becomes the cache.
                _cache = (Dictionary<NodeInterfaceID, NodeInterfaceID>)allInterface;
            }
            finally
            {
                readerWriterLock.ReleaseWriterLock();
            }
        }
    }
}
