/*
 * Maps each key to a list of values and allows repeated values under one key.
 */
using System.Collections.Generic;
using System.Linq;

namespace Garvotor.Xml.Utils.Collections
{
    public class MultiDictionary<TKey, TValue>
    {
        private readonly Dictionary<TKey, List<TValue>> items = new Dictionary<TKey, List<TValue>>();

        public IEnumerable<TValue> Values
        {
            // A value stored under several keys, or twice under one key, is listed once.
            get { return items.Values.SelectMany(list => list).Distinct(); }
        }

        public void Add(TKey key, TValue value)
        {
            List<TValue> list;
            if (!items.TryGetValue(key, out list))
            {
                list = new List<TValue>();
                items.Add(key, list);
            }

            list.Add(value);
        }

        /// <summary>
        /// Removes only the first matching occurrence.
        /// </summary>
        public bool Remove(TKey key, TValue value)
        {
            List<TValue> list;
            if (!items.TryGetValue(key, out list) || !list.Remove(value)) return false;

            // Emptied keys are dropped, so Get then returns null rather than an empty list.
            if (list.Count == 0) items.Remove(key);
            return true;
        }

        public IList<TValue> Get(TKey key)
        {
            List<TValue> list;
            // Returns a copy, so changing it leaves the stored list untouched.
            return items.TryGetValue(key, out list) ? list.ToList() : null;
        }

        public void Clear()
        {
            items.Clear();
        }
    }
}
