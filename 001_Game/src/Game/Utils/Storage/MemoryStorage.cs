/*
 * In-memory IStorage backed by one dictionary of boxed values, so nothing outlives the instance
 * and Save does nothing.
 */
using System.Collections.Generic;

namespace Game.Utils.Storage
{
    public class MemoryStorage : IStorage
    {
        /// <summary>
        /// Ints, floats and strings share one key space, so setting a float under a key that holds
        /// an int replaces the int.
        /// </summary>
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public int GetInt(string key, int defaultValue = 0)
        {
            return Get(key, defaultValue);
        }

        public void SetInt(string key, int value)
        {
            values[key] = value;
        }

        public float GetFloat(string key, float defaultValue = 0)
        {
            return Get(key, defaultValue);
        }

        public void SetFloat(string key, float value)
        {
            values[key] = value;
        }

        public string GetString(string key, string defaultValue = "")
        {
            return Get(key, defaultValue);
        }

        public void SetString(string key, string value)
        {
            values[key] = value;
        }

        public bool HasKey(string key)
        {
            return values.ContainsKey(key);
        }

        public void DeleteKey(string key)
        {
            values.Remove(key);
        }

        public void DeleteAll()
        {
            values.Clear();
        }

        public void Save()
        {
        }

        private T Get<T>(string key, T defaultValue)
        {
            object value;
            // A key holding another type reads as the default: after SetInt("a", 1), GetFloat("a")
            // returns the float default, because a boxed int is not a float. A null string stored
            // by SetString also fails the type test and reads as the default.
            return values.TryGetValue(key, out value) && value is T ? (T)value : defaultValue;
        }
    }
}
