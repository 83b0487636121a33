namespace ValteMex.Netflow.Web.DNS
{
    /// <summary>
    /// Holds the DNS block cache configuration.
    /// </summary>
    public class CacheBlockSetting : ICacheBlockSetting
    {
        /// <summary>
        /// Configures the cache to automatically rotate blocks of cached data when they reach a certain
        /// size.
        /// </summary>
        /// <value><para>The size at which a block is rotated.</para><para> Blocks will be rotated if their
        /// size is greater than 
        /// or equal to <see cref="MaxSize"/>. A value of zero disables block rotation.</para></value>
        public int MaxSize { get; set; }

        /// <summary>
        /// Configures the cache to limit the number of blocks that are maintained.
        /// </summary>
        /// <value><para>The maximum number of blocks to keep cached.</para><para> If more than
        /// <see cref="MaxBlocks"/> blocks are present in the cache 
        /// (for example after rotation has occurred) they will be immediately removed. A 
        /// value of zero disables limiting the number of blocks.</para></value>
        public int MaxBlocks { get; set; }

        /// <summary>
        /// Configures the cache to occasionally scan for and remove blocks of cached data with entries
        /// that should not be present in the cache (for example because they have expired).
        /// </summary>
        /// <value><para>The time in seconds between block-removal scans.</para><para> If a value of zero
        /// if set then no automatic garbage collection will be performed.</para></value>
        public int RotationInterval { get; set; }

        /// <summary>
        /// Configures the cache to allocate an initial amount of memory to hold each block.
        /// </summary>
        /// <value><para>The number of element slots to initialise when a cache block is allocated.</para><para>Setting an
        /// appropriate value will reduce memory fragmentation.</para></value>
        public int BlockInitialSize { get; set; }

        /// <summary>
        /// Determines the expiry behaviour in response to a cache hit.
        /// </summary>
        /// <value><para>If true, cached data will not expire as long as it continues to be accessed.</para><para> This
        /// means that given enough time and "hits" matching cached entries will grow until they've
        /// consumed the entire cache. Setting this value to false will put all cached data on the clock
        /// the moment it's cached.</para></value>
        public bool KeepAliveOnHit { get; set; }
    }
}
