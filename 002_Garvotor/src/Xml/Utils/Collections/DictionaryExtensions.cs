/*
 * Reads a value with a fallback: a missing key returns defaultValue without adding it to the
 * dictionary.
 */
using System.Collections.Generic;

namespace Garvotor.Xml.Utils.Collections
{
    public static class DictionaryExtensions
    {
        public static TValue GetValueOrDefault<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, TValue defaultValue)
        {
            TValue value;
            return dictionary.TryGetValue(key, out value) ? value : defaultValue;
        }
    }
}
