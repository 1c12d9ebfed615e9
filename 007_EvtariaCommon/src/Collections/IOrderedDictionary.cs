/*
 * Generic ordered dictionary contract joining positional access with both the generic and the
 * non-generic dictionary interfaces.
 */
using System.Collections.Generic;

namespace Evtaria.Common.Collections
{
    public interface IOrderedDictionary<TKey, TValue> : System.Collections.Specialized.IOrderedDictionary, IDictionary<TKey, TValue>
    {
        new int Add(TKey key, TValue value);

        void Insert(int index, TKey key, TValue value);

        new TValue this[int index] { get; set; }
    }
}
