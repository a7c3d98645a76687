/*
 * Two-level dictionary: reading the indexer with a new outer key first adds an empty inner
 * dictionary, so reads never throw for a missing outer key.
 */
using System.Collections.Generic;

public class MultiKeyDictionary<T1, T2, T3> : Dictionary<T1, Dictionary<T2, T3>>
{
    public new Dictionary<T2, T3> this[T1 key]
    {
        get
        {
            if (!ContainsKey(key))
            {
                Add(key, new Dictionary<T2, T3>());
            }

            TryGetValue(key, out var value);
            return value;
        }
    }

    public bool ContainsKey(T1 key1, T2 key2)
    {
        TryGetValue(key1, out var value);
        // TryGetValue leaves value null when key1 is absent, so a missing outer key reports false
        // instead of throwing.
        if (value == null)
        {
            return false;
        }

        return value.ContainsKey(key2);
    }
}
