using System;
using System.Collections.Generic;

namespace ValteMex.Netflow.Common.Utility
{
    /// <summary>
    /// Values by key that expire a fixed time after they were stored.
    /// </summary>
    public class KeyValueCache<TKey, TValue>
    {
        private readonly Dictionary<TKey, KeyValuePair<DateTime, TValue>> _items = new Dictionary<TKey, KeyValuePair<DateTime, TValue>>();
        private readonly TimeSpan _timeToLive;

        public KeyValueCache(TimeSpan timeToLive)
        {
            _timeToLive = timeToLive;
        }

        public void StoreValue(TKey key, TValue value)
        {
            lock (_items)
                _items[key] = new KeyValuePair<DateTime, TValue>(DateTime.UtcNow + _timeToLive, value);
        }

        /// <summary>False when the key was never stored or its value has expired.</summary>
        public bool TryGetValue(TKey key, out TValue value)
        {
            lock (_items)
            {
                KeyValuePair<DateTime, TValue> item;
                if (_items.TryGetValue(key, out item))
                {
                    if (item.Key > DateTime.UtcNow)
                    {
                        value = item.Value;
                        return true;
                    }
                    _items.Remove(key);
                }
            }
            value = default(TValue);
            return false;
        }
    }
}
