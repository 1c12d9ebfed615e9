using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Evtaria.Common.Collections
{
    /// <summary>
    /// A dictionary whose entries expire CachingTime after they were set. An expired entry counts
    /// as missing: the indexer then returns default(TValue) instead of throwing, ContainsKey and
    /// TryGetValue answer false, and Values and the enumerator leave it out. A changed CachingTime
    /// applies to entries set afterwards.
    /// </summary>
    public class KeyValueCache<TKey, TValue> : IEnumerable<KeyValuePair<TKey, TValue>>
    {
        private readonly Dictionary<TKey, Expirable<TValue>> m_dictItems = new Dictionary<TKey, Expirable<TValue>>();

        public KeyValueCache(TimeSpan tsCachingTime)
        {
            CachingTime = tsCachingTime;
        }

        public TimeSpan CachingTime { get; set; }

        public TValue this[TKey key]
        {
            get
            {
                TValue value;
                TryGetValue(key, out value);
                return value;
            }
            set
            {
                lock (m_dictItems)
                    m_dictItems[key] = new Expirable<TValue>(value, CachingTime);
            }
        }

        public ICollection<TValue> Values
        {
            get { return this.Select(kv => kv.Value).ToList(); }
        }

        /// <summary>
        /// Throws like Dictionary.Add when the key holds an entry that has not expired.
        /// </summary>
        public void Add(TKey key, TValue value)
        {
            lock (m_dictItems)
            {
                RemoveIfExpired(key);
                m_dictItems.Add(key, new Expirable<TValue>(value, CachingTime));
            }
        }

        public bool ContainsKey(TKey key)
        {
            TValue value;
            return TryGetValue(key, out value);
        }

        public bool TryGetValue(TKey key, out TValue value)
        {
            lock (m_dictItems)
            {
                Expirable<TValue> item;
                if (!RemoveIfExpired(key) && m_dictItems.TryGetValue(key, out item))
                {
                    value = item.Value;
                    return true;
                }
            }
            value = default(TValue);
            return false;
        }

        public bool Remove(TKey key)
        {
            lock (m_dictItems)
                return m_dictItems.Remove(key);
        }

        public void Clear()
        {
            lock (m_dictItems)
                m_dictItems.Clear();
        }

        public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
        {
            List<KeyValuePair<TKey, TValue>> listItems;
            lock (m_dictItems)
                listItems = m_dictItems.Where(kv => !kv.Value.IsExpired)
                    .Select(kv => new KeyValuePair<TKey, TValue>(kv.Key, kv.Value.Value)).ToList();
            return listItems.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// True when the key held an expired entry, which is dropped.
        /// </summary>
        private bool RemoveIfExpired(TKey key)
        {
            Expirable<TValue> item;
            if (m_dictItems.TryGetValue(key, out item) && item.IsExpired)
                return m_dictItems.Remove(key);
            return false;
        }
    }
}
