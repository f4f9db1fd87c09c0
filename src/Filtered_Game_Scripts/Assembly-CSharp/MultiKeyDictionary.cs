/*
 * Two-level dictionary in which each outer key maps to an inner dictionary. The new indexer
 * creates and stores an empty inner dictionary for a missing key, so reading it never throws but
 * does add entries. ContainsKey with two keys checks both levels without creating anything.
 */
using System.Collections.Generic;

public class MultiKeyDictionary<T1, T2, T3> : Dictionary<T1, Dictionary<T2, T3>>
{
    public Dictionary<T2, T3> this[T1 key]
    {
        get
        {
            if(!ContainsKey(key))
                Add(key, new Dictionary<T2, T3>());

            Dictionary<T2, T3> result;
            TryGetValue(key, out result);
            return result;
        }
    }

    public bool ContainsKey(T1 key1, T2 key2)
    {
        Dictionary<T2, T3> inner;
        TryGetValue(key1, out inner);
        if (inner == null)
            return false;
        return inner.ContainsKey(key2);
    }
}
