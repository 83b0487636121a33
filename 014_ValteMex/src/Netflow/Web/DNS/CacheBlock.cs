using System;
using System.Collections.Generic;
using ValteMex.Logging;

namespace ValteMex.Netflow.Web.DNS
{
    /// <summary>
    /// Size-capped cache kept as a list of dictionaries, newest block at index 0. Each rotation
    /// adds a new front block and, once MaxBlocks is reached, empties the oldest, so an entry lasts
    /// about MaxBlocks rotation intervals.
    /// </summary>
    public class CacheBlock<TKey, TValue> : ICacheBlock<TKey, TValue>
    {
        #region Private Variables

        private static Log _log = new Log();

        List<Dictionary<TKey, TValue>> _blocks;   //container of cache block. 
        ICacheBlockSetting _settings; //specifying the behavior of cacheBlock(e.g. rotating strategy)

        /// <summary>
        /// Must stay equal to the sum of all block sizes; Add, Remove and RotateBlocks each adjust
        /// it.
        /// </summary>
        int _count;         // Total number of item in cache
        DateTime _lastRotate; // Last rotation time
        object _sync = new Object();

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="CacheBlock&lt;TKey, TValue&gt;"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="setting">The setting.</param>
        public CacheBlock(string name,ICacheBlockSetting setting)
        {
            // All settings are checked up front, since rotation and capacity checks assume at
            // least one block, one item and a positive interval.
            if (setting == null)
            {
                throw new ArgumentException("setting");
            }
            if (String.IsNullOrEmpty(name))
            {
                throw new ArgumentException("name");
            }
            this.Name = name;

            _settings = setting;

            if (this.Setting.MaxBlocks<1 )
            {
                throw new ArgumentException("Setting.MaxBlocks");
            }

            if (this.Setting.MaxSize < 1)
            {
                throw new ArgumentException("Setting.MaxSize");
            }

            if (this.Setting.RotationInterval <1 )
            {
                throw new ArgumentException("Setting.RotationInterval");
            }

            // Rotation timing is counted from construction, in minutes of local time.
            _lastRotate = DateTime.Now;

            _blocks = new List<Dictionary<TKey, TValue>>();
            _blocks.Add(new Dictionary<TKey,TValue>(this.Setting.BlockInitialSize));
        }
        #endregion

        #region Event Handler
        /// <summary>
        /// Occurs when [on new item].
        /// </summary>
        public event EventHandler<CacheBlockNewItemEventArgs> OnNewItem;

        /// <summary>
        /// Occurs when [on drop block].
        /// </summary>
        public event EventHandler<CacheBlockDropBlockEventArgs> OnDropBlock;

        #region firing event logic
        /// <summary>
        /// Hook for a new item; raises no event.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="value">The value.</param>
        /// <param name="inserted">if set to <c>true</c> [inserted].</param>
        void FireOnNewItem(TKey key, TValue value,bool inserted)
        {
        }

        /// <summary>
        /// Hook for a dropped block; raises no event.
        /// </summary>
        /// <param name="block">The block.</param>
        void FireOnDropBlock(Dictionary<TKey, TValue> block)
        {
        }
        /// <summary>
        /// Hook for a removed item; does nothing.
        /// </summary>
        /// <param name="ket">key of the removed item</param>
        /// <param name="value">value of the removed item</param>
        void FireOnRemoveItem(TKey ket, TValue value)
        {
        }
        #endregion
        #endregion

        #region Public Properties
        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>The name.</value>
        public string Name { get; set; }
        #endregion
        #region private function
        /// <summary>
        /// Adds the specified key.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="value">The value.</param>
        public void Add(TKey key, TValue value)
        {
            // A key is found and replaced inside one lock, so two threads adding the same key
            // cannot both insert it.
            lock (_sync)
            {
                 //Look for exist item in cache, return the layer index.
                int existIndex = this.CoreExist(key);  

                 if (existIndex != -1)
                {
                    // if exist, just replace the value, keep the index of Layer unchanged
                    _blocks[existIndex][key] = value; 
                }
                else
                {

                    // Once MaxSize is reached new keys are dropped, not evicted; space only comes
                    // back through Remove or rotation.
                    FireOnNewItem(key, value, Count < this.Setting.MaxSize);
                    if (Count < this.Setting.MaxSize)
                    {   //room left in cache
                        // New keys always go into the newest block so they survive the most
                        // rotations.
                        _blocks[0].Add(key, value);
                        _count++;
                    }
                    else
                    {
                        _log.InfoFormat("Cache {0} is full", this.Name);
                    }
                }
            }
        }

        /// <summary>
        /// Removes the specified key.
        /// </summary>
        /// <param name="key">The key.</param>
        public void Remove(TKey key)
        {
            lock (_sync)
            {
                // CoreExist may move the key into block 0 first, so the index returned is the
                // key's current block.
                int layerIndex = this.CoreExist(key);  

                if (layerIndex != -1 )
                {

                    // if exist, remove
                    FireOnRemoveItem(key, _blocks[layerIndex][key]);
                    _blocks[layerIndex].Remove(key); 
                    _count--;

                }
            }
        }

        /// <summary>
        /// Determines whether the specified key exist.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <returns>
        ///   <c>true</c> if the specified key exist; otherwise, <c>false</c>.
        /// </returns>
        public bool Exist(TKey key)
        {
            // Has the same side effects as a lookup: it can trigger rotation and move a hit into
            // the newest block.
            return CoreExist(key) != -1;
        }

        /// <summary>
        /// Tries the get.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        public bool TryGet(TKey key, out TValue value)
        {
            lock (_sync)
            {
                int layerIndex = 0; 

                // The rotation and keep-alive inside CoreExist happen before the value is read.
                if ( (layerIndex=CoreExist(key)) != -1)
                {
                    value = _blocks[layerIndex][key];
                    return true;
                }
            }
            value = default(TValue);
            return false;
        }
        #endregion

        #region Public Properities
        /// <summary>
        /// Gets the count.
        /// </summary>
        /// <value>The count.</value>
        public int Count
        {
            get
            {
                return _count;
            }
        }

        /// <summary>
        /// Gets the setting.
        /// </summary>
        /// <value>The setting.</value>
        public ICacheBlockSetting Setting
        {
            get
            {
                return _settings;
            }
        }
        #endregion

        #region Core private function

        /// <summary>
        /// Cores the exist.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <returns></returns>
        int CoreExist(TKey key)
        {
            // Does any overdue rotation before searching. For a 10-minute interval and a last
            // rotation 25 minutes ago, two rotations run and the timestamp moves forward 20
            // minutes.
            lock (_sync)
            {
                //check if we need rotation,if yes rotate blocks
                try
                {
                    while (_lastRotate.AddMinutes(this.Setting.RotationInterval) < DateTime.Now)
                    {
                        RotateBlocks();
                        _lastRotate = _lastRotate.AddMinutes(this.Setting.RotationInterval);
                        // When a rotation leaves the cache empty, the timing restarts from now
                        // instead of catching up on further missed intervals.
                        if (Count == 0)
                        {
                            _lastRotate = DateTime.Now;
                        }
                    }
                    int i;
                    Dictionary<TKey, TValue> layer;

                    for (i = 0; i < _blocks.Count; i++)    //search from the newest block
                    {
                        layer = _blocks[i];

                        if (layer.ContainsKey(key))
                        {
                            // With KeepAliveOnHit a hit moves into block 0, so often-used keys are
                            // never dropped by rotation.
                            if (i != 0 && this.Setting.KeepAliveOnHit)
                            {   //if hit index is not 0, and need keepalive
                                //move the key into the first layer
                                _blocks[0].Add(key, layer[key]);
                                layer.Remove(key);
                                i = 0;
                            }
                            return i;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any error is logged and the key is reported as missing.
                    _log.Error("Error core existence", ex);
                }
            }
            //Not Found
            return -1;
        }

        /// <summary>
        /// Rotates the blocks.
        /// </summary>
        void RotateBlocks()
        {
            lock (_sync)
            {
                _log.InfoFormat("Cache {0} rotation start - Count = {1}",Name, Count);

                // A full list means the last block is the one to be discarded.
                if (_blocks.Count == Setting.MaxBlocks ) 
                {   //rotating will kick the last layer
                    FireOnDropBlock(_blocks[Setting.MaxBlocks - 1]);
                }
                if (_blocks.Count < Setting.MaxBlocks)
                {   //if not reaching the maximun layer, just create new layer
                    Dictionary<TKey, TValue> block =new Dictionary<TKey,TValue>(Setting.BlockInitialSize);
                    _blocks.Insert(0, block);
                }
                else if (this.Setting.MaxBlocks==1)
                {
                    // With a single block, rotating just empties it.
                    _count = _count - _blocks[0].Count;
                    _blocks[0].Clear();
                }
                else
                {   //already reaching max number of layer, just drop the last one,then use it as the first layer.     
                    // The oldest block is emptied and reused as the new front block; its entries
                    // leave the count first.
                    Dictionary<TKey, TValue> block = _blocks[Setting.MaxBlocks-1];

                    _blocks.RemoveAt(Setting.MaxBlocks - 1);
                    _count = _count - block.Count;
                    block.Clear();
                    _blocks.Insert(0, block);//index of 0;
                }

                _log.InfoFormat("Cache {0} rotation finished - Count = {1}", Name, Count);
            }

        }
        #endregion

    }
}
