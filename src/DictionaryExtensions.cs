/*
 * Dictionary helpers: MergeLeft returns a new dictionary that combines several sources, and
 * SetValueToAll overwrites every value in place.
 */
using System.Collections.Generic;
using System.Linq;

public static class DictionaryExtensions
{
    public static Dictionary<K, V> MergeLeft<K, V>(this Dictionary<K, V> me, params IDictionary<K,V>[] others)
    {
        // Keeps the receiver's key comparer, so custom key equality behaves the same in the
        // result.
        var result = new Dictionary<K, V>(me, me.Comparer);
        foreach (IDictionary<K, V> src in new List<IDictionary<K, V>> { me }.Concat(others))
        {
            foreach (KeyValuePair<K, V> item in src)
            {
                // Later sources overwrite earlier ones for the same key: merging {a:1} with {a:2,
                // b:3} gives {a:2, b:3}.
                result[item.Key] = item.Value;
            }
        }

        return result;
    }

    /// <summary>
    /// Gives every key the same value; the keys stay as they are.
    /// </summary>
    public static void SetValueToAll<K, V>(this Dictionary<K, V> me, V value)
    {
        // The keys are copied to a list first, so the dictionary is not written to while its key
        // collection is being enumerated.
        foreach (K key in me.Keys.ToList())
        {
            me[key] = value;
        }
    }
}
