/*
 * Builds a new dictionary in which other wins on shared keys: {a:1,b:2} merged with {b:3} gives
 * {a:1,b:3}.
 */
using System.Collections.Generic;
using System.Linq;

namespace Garvotor.Analytics.Helper
{
    public static class DictionaryExtensions
    {
        public static Dictionary<TKey, TValue> Merge<TKey, TValue>(this Dictionary<TKey,TValue> source, Dictionary<TKey,TValue> other)
        {
            return source.Union(other)
           .GroupBy(e => e.Key)
           .ToDictionary(e => e.Key, e => e.Last().Value);
        }

    }
}
