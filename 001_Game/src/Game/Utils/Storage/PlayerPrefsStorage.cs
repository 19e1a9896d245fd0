/*
 * IStorage that forwards each call unchanged to Unity's PlayerPrefs, so values persist on the
 * device between sessions and Save writes them out. Unlike MemoryStorage, defaults and type
 * mismatches are handled by PlayerPrefs itself.
 */
using UnityEngine;

namespace Game.Utils.Storage
{
    public class PlayerPrefsStorage : IStorage
    {
        public int GetInt(string key, int defaultValue = 0) { return PlayerPrefs.GetInt(key, defaultValue); }
        public void SetInt(string key, int value) { PlayerPrefs.SetInt(key, value); }
        public float GetFloat(string key, float defaultValue = 0) { return PlayerPrefs.GetFloat(key, defaultValue); }
        public void SetFloat(string key, float value) { PlayerPrefs.SetFloat(key, value); }
        public string GetString(string key, string defaultValue = "") { return PlayerPrefs.GetString(key, defaultValue); }
        public void SetString(string key, string value) { PlayerPrefs.SetString(key, value); }
        public bool HasKey(string key) { return PlayerPrefs.HasKey(key); }
        public void DeleteKey(string key) { PlayerPrefs.DeleteKey(key); }
        public void DeleteAll() { PlayerPrefs.DeleteAll(); }
        public void Save() { PlayerPrefs.Save(); }
    }
}
