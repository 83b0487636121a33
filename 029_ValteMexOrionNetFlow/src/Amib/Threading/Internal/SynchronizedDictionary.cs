/*
 * Wraps a generic Dictionary so that lookups, writes, removals and clearing each run under one
 * private lock object. SyncRoot hands out that same lock so a caller can hold it across several
 * calls.
 */
using System.Collections.Generic;

namespace Amib.Threading.Internal
{
    internal class SynchronizedDictionary<TKey, TValue>
    {
        private readonly Dictionary<TKey, TValue> _dictionary;
        /// <summary>
        /// The single lock every locked member takes; a caller locking on SyncRoot groups several
        /// operations into one critical section.
        /// </summary>
        private readonly object _lock;
        
        public SynchronizedDictionary()
        {
            _lock = new object();
            _dictionary = new Dictionary<TKey, TValue>();
        }


        public int Count
        {
            get { return _dictionary.Count; }
        }

        public bool Contains(TKey key)
        {
            lock (_lock)
            {
                return _dictionary.ContainsKey(key);
            }
        }

        public void Remove(TKey key)
        {
            lock (_lock)
            {
                // Removing an absent key is not an error; Dictionary.Remove returns false, which
                // is discarded here.
                _dictionary.Remove(key);
            }
        }

        public object SyncRoot
        {
            get { return _lock; }
        }

        public TValue this[TKey key]
        {
            get
            {
                lock (_lock)
                {
                    // Throws KeyNotFoundException for a missing key, so call Contains first, under
                    // SyncRoot, when the key may be absent.
                    return _dictionary[key];
                }
            }
            set
            {
                lock (_lock)
                {
                    // Adds the key or overwrites its current value, so setting an existing key
                    // never throws.
                    _dictionary[key] = value;
                }
            }
        }

        public Dictionary<TKey, TValue>.KeyCollection Keys
        {
            get
            {
                lock (_lock)
                {
                    return _dictionary.Keys;
                }
            }
        }

        public Dictionary<TKey, TValue>.ValueCollection Values
        {
            get
            {
                lock (_lock)
                {
                    return _dictionary.Values;
                }
            }
        }

        public void Clear()
        {
            lock (_lock)
            {
                _dictionary.Clear();
            }
        }
    }
}
