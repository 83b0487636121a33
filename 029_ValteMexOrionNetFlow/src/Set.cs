/*
 * Unordered collection of distinct items, backed by a Dictionary whose keys are the items and
 * whose values are always null. Add stores through the indexer, so adding an item already present
 * keeps one copy and raises no error. Contains, Remove, Count, CopyTo and enumeration all work
 * directly on the dictionary's keys, and their order is whatever the dictionary gives.
 */
namespace ValteMex.Orion.NetFlow
{
    using System.Collections.Generic;

    class Set<T> : ICollection<T>
    {
        private readonly Dictionary<T, object> _innerHash;
                  
        /// <summary>
        /// Starts with room for 32 items before the dictionary grows.
        /// </summary>
        public Set()
            : this(32)
        {
        }
        
        public Set(int capacity)
        {
            _innerHash = new Dictionary<T, object>(capacity);
        }

        #region ICollection<T> Members
        
        public void Add(T item)
        {
            // A null item throws ArgumentNullException, because Dictionary keys cannot be null.
            _innerHash[item] = null;
        }

        public void Clear()
        {
            _innerHash.Clear();
        }

        public bool Contains(T item)
        {
            return _innerHash.ContainsKey(item);
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            _innerHash.Keys.CopyTo(array, arrayIndex);
        }

        public int Count
        {
            get
            {
                return _innerHash.Count;
            }
        }

        public bool IsReadOnly
        {
            get
            {
                return false;
            }
        }

        public bool Remove(T item)
        {
            return _innerHash.Remove(item);
        }

        #endregion

        #region IEnumerable<T> Members

        public IEnumerator<T> GetEnumerator()
        {
            return _innerHash.Keys.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        #endregion
    }
}
