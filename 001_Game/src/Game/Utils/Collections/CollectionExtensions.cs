/*
 * LINQ-style helpers for sequences, lists and dictionaries.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Game.Utils.Collections
{
    public static class CollectionExtensions
    {
        public static void ForEach<T>(this IEnumerable<T> items, Action<T> action)
        {
            foreach (var item in items)
            {
                action(item);
            }
        }

        public static int IndexOf<T>(this IList<T> items, Func<T, bool> predicate)
        {
            for (var i = 0; i < items.Count; i++)
            {
                if (predicate(items[i]))
                    return i;
            }
            // Returns -1 when no item matches, including for an empty list.
            return -1;
        }

        public static void Append<K, V>(this IDictionary<K, V> target, IDictionary<K, V> source)
        {
            foreach (var entry in source)
            {
                // Keys already in target are overwritten by the values from source.
                target[entry.Key] = entry.Value;
            }
        }

        public static void RemoveWhere<K, V>(this IDictionary<K, V> dictionary, Func<K, V, bool> predicate)
        {
            // Keys are copied to a list first, because removing from a dictionary while
            // enumerating it throws.
            foreach (var key in dictionary.Where(entry => predicate(entry.Key, entry.Value)).Select(entry => entry.Key).ToList())
            {
                dictionary.Remove(key);
            }
        }
    }
}
