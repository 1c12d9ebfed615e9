/*
 * Dictionary contract that also reads values by integer position.
 */
using System.Collections.Generic;

namespace Evtaria.Common.Collections
{
    public interface IListDictionary<TKey, TValue> : IDictionary<TKey, TValue>
    {
        TValue this[int nIndex] { get; }
    }
}
