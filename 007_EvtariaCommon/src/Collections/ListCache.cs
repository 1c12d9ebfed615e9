using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Evtaria.Common.Collections
{
    /// <summary>
    /// A list whose items expire CachingTime after they were added. Enumerating leaves expired
    /// items out and drops them.
    /// </summary>
    public class ListCache<T> : IEnumerable<T>
    {
        private readonly List<Expirable<T>> m_listItems = new List<Expirable<T>>();

        public ListCache(TimeSpan tsCachingTime)
        {
            CachingTime = tsCachingTime;
        }

        public TimeSpan CachingTime { get; set; }

        public void Add(T item)
        {
            lock (m_listItems)
                m_listItems.Add(new Expirable<T>(item, CachingTime));
        }

        public IEnumerator<T> GetEnumerator()
        {
            List<T> listItems;
            lock (m_listItems)
            {
                m_listItems.RemoveAll(i => i.IsExpired);
                listItems = m_listItems.Select(i => i.Value).ToList();
            }
            return listItems.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
