/*
 * Small extension helpers; the Area.Type[] ones just hand the array to Area's static methods.
 */
using System.Collections.Generic;

public static class CollectionExtensions
{
    public static void AddOrUpdate<TKey, TValue>(this Dictionary<TKey, TValue> dictionary, TKey key, TValue value)
    {
        // The indexer adds a missing key or overwrites an existing one, where Add would throw on a
        // duplicate.
        dictionary[key] = value;
    }

    public static bool IsInLevelRangeOf(this Area.Type[] areas, int level)
    {
        return Area.IsInLevelRangeOf(level, areas);
    }

    public static int LastLevelOf(this Area.Type[] areas)
    {
        return Area.LastLevelOf(areas);
    }
}
