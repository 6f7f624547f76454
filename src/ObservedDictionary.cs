using System;
using System.Collections.Generic;

/// <summary>
/// Raises Updated whenever a value is set through the indexer. Add and ReplaceSilently stay quiet.
/// </summary>
public class ObservedDictionary<TKey, TValue> : Dictionary<TKey, TValue>
{
    public event Action Updated = delegate { };

    public new TValue this[TKey key]
    {
        get { return base[key]; }
        set
        {
            base[key] = value;
            Updated();
        }
    }

    public void ReplaceSilently(TKey key, TValue value)
    {
        base[key] = value;
    }
}
