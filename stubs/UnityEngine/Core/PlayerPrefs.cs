// Stand-in for Unity's UnityEngine.PlayerPrefs, kept in PlayerPrefs.json under Application.persistentDataPath (engine stand-in; see README).
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, object> s_Values;

        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        static Dictionary<string, object> Values
        {
            get
            {
                if (s_Values != null) return s_Values;
                s_Values = new Dictionary<string, object>();
                if (File.Exists(FilePath))
                    foreach (var p in JObject.Parse(File.ReadAllText(FilePath)).Properties())
                    {
                        var v = p.Value;
                        s_Values[p.Name] = v.Type == JTokenType.Integer ? (object)v.Value<int>()
                            : v.Type == JTokenType.Float ? (object)v.Value<float>()
                            : v.Value<string>();
                    }
                return s_Values;
            }
        }

        internal static void Reload() => s_Values = null;

        static T Get<T>(string key, T defaultValue) => Values.TryGetValue(key, out var v) && v is T t ? t : defaultValue;

        public static int GetInt(string key, int defaultValue = 0) => Get(key, defaultValue);
        public static float GetFloat(string key, float defaultValue = 0f) => Get(key, defaultValue);
        public static string GetString(string key, string defaultValue = "") => Get(key, defaultValue);
        public static void SetInt(string key, int value) => Values[key] = value;
        public static void SetFloat(string key, float value) => Values[key] = value;
        public static void SetString(string key, string value) => Values[key] = value ?? "";
        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void DeleteKey(string key) => Values.Remove(key);
        public static void DeleteAll() => Values.Clear();

        public static void Save()
        {
            if (s_Values == null) return;
            var json = new JObject();
            foreach (var p in s_Values) json[p.Key] = JToken.FromObject(p.Value);
            File.WriteAllText(FilePath, json.ToString(Formatting.Indented));
        }
    }
}
