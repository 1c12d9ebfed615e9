using System;
using System.Collections;
using System.Collections.Generic;

namespace Evtaria.Common.Collections
{
    /// <summary>
    /// A dictionary that keeps its entries in the order they were added or inserted, reachable by
    /// key and by position.
    /// </summary>
    [Serializable]
    public class OrderedDictionary<TKey, TValue> : IOrderedDictionary<TKey, TValue>
    {
        private readonly Dictionary<TKey, TValue> m_dictionary = new Dictionary<TKey, TValue>();

        private readonly List<TKey> m_listKeys = new List<TKey>();

        public int Count
        {
            get { return m_listKeys.Count; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public ICollection<TKey> Keys
        {
            get { return m_listKeys.AsReadOnly(); }
        }

        public ICollection<TValue> Values
        {
            get { return m_listKeys.ConvertAll(key => m_dictionary[key]); }
        }

        public TValue this[TKey key]
        {
            get { return m_dictionary[key]; }
            set
            {
                if (!m_dictionary.ContainsKey(key))
                    m_listKeys.Add(key);
                m_dictionary[key] = value;
            }
        }

        public TValue this[int index]
        {
            get { return m_dictionary[m_listKeys[index]]; }
            set { m_dictionary[m_listKeys[index]] = value; }
        }

        public int Add(TKey key, TValue value)
        {
            m_dictionary.Add(key, value);
            m_listKeys.Add(key);
            return m_listKeys.Count - 1;
        }

        public void Insert(int index, TKey key, TValue value)
        {
            m_dictionary.Add(key, value);
            m_listKeys.Insert(index, key);
        }

        public bool ContainsKey(TKey key)
        {
            return m_dictionary.ContainsKey(key);
        }

        public bool Remove(TKey key)
        {
            if (!m_dictionary.Remove(key))
                return false;
            m_listKeys.Remove(key);
            return true;
        }

        public void RemoveAt(int index)
        {
            m_dictionary.Remove(m_listKeys[index]);
            m_listKeys.RemoveAt(index);
        }

        public bool TryGetValue(TKey key, out TValue value)
        {
            return m_dictionary.TryGetValue(key, out value);
        }

        public void Clear()
        {
            m_dictionary.Clear();
            m_listKeys.Clear();
        }

        public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
        {
            foreach (TKey key in m_listKeys)
                yield return new KeyValuePair<TKey, TValue>(key, m_dictionary[key]);
        }

        #region explicit members

        void IDictionary<TKey, TValue>.Add(TKey key, TValue value)
        {
            Add(key, value);
        }

        void ICollection<KeyValuePair<TKey, TValue>>.Add(KeyValuePair<TKey, TValue> item)
        {
            Add(item.Key, item.Value);
        }

        bool ICollection<KeyValuePair<TKey, TValue>>.Contains(KeyValuePair<TKey, TValue> item)
        {
            return ((ICollection<KeyValuePair<TKey, TValue>>)m_dictionary).Contains(item);
        }

        void ICollection<KeyValuePair<TKey, TValue>>.CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex)
        {
            foreach (KeyValuePair<TKey, TValue> pair in this)
                array[arrayIndex++] = pair;
        }

        bool ICollection<KeyValuePair<TKey, TValue>>.Remove(KeyValuePair<TKey, TValue> item)
        {
            return ((ICollection<KeyValuePair<TKey, TValue>>)this).Contains(item) && Remove(item.Key);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        object System.Collections.Specialized.IOrderedDictionary.this[int index]
        {
            get { return this[index]; }
            set { this[index] = (TValue)value; }
        }

        void System.Collections.Specialized.IOrderedDictionary.Insert(int index, object key, object value)
        {
            Insert(index, (TKey)key, (TValue)value);
        }

        IDictionaryEnumerator System.Collections.Specialized.IOrderedDictionary.GetEnumerator()
        {
            return ((IDictionary)this).GetEnumerator();
        }

        object IDictionary.this[object key]
        {
            get { return this[(TKey)key]; }
            set { this[(TKey)key] = (TValue)value; }
        }

        ICollection IDictionary.Keys
        {
            get { return m_listKeys; }
        }

        ICollection IDictionary.Values
        {
            get { return (ICollection)Values; }
        }

        bool IDictionary.IsFixedSize
        {
            get { return false; }
        }

        void IDictionary.Add(object key, object value)
        {
            Add((TKey)key, (TValue)value);
        }

        bool IDictionary.Contains(object key)
        {
            return key is TKey && ContainsKey((TKey)key);
        }

        IDictionaryEnumerator IDictionary.GetEnumerator()
        {
            System.Collections.Specialized.OrderedDictionary ordered = new System.Collections.Specialized.OrderedDictionary();
            foreach (TKey key in m_listKeys)
                ordered.Add(key, m_dictionary[key]);
            return ordered.GetEnumerator();
        }

        void IDictionary.Remove(object key)
        {
            Remove((TKey)key);
        }

        bool ICollection.IsSynchronized
        {
            get { return false; }
        }

        object ICollection.SyncRoot
        {
            get { return this; }
        }

        void ICollection.CopyTo(Array array, int index)
        {
            foreach (KeyValuePair<TKey, TValue> pair in this)
                array.SetValue(new DictionaryEntry(pair.Key, pair.Value), index++);
        }

        #endregion
    }
}
