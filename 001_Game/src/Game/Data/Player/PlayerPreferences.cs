/*
 * Keeps a player's preferences as string key/value pairs and offers typed getters and setters over
 * them. Every setter stores the value's ToString() text, and every getter reads the stored string
 * back through the matching TryParse, so reading and writing go through the same text form. The
 * getters return null when the stored text cannot be parsed as the requested type.
 */
using System.Linq;

using Game.Utils.Collections;

using SimpleJSON;

namespace Game.Data.Player {

    public class PlayerPreferences {

        Properties properties;

        public PlayerPreferences()
        {
            properties = new Properties();
        }

        public PlayerPreferences(JSONNode data)
        {
            // Each JSON key becomes a property whose value is that node's Value string, so nested
            // JSON values are not turned into objects.
            properties = new Properties(data.Keys.ToDictionary(key => key, key => data[key].Value));
        }

        public string GetString(string key) {
            return properties.GetProperty(key);
        }

        public void Set(string key, string value) {
            properties.SetProperty(key, value);
        }

        public int? GetInt(string key) {
            int intValue;
            // If the stored text is null or not an integer, TryParse fails and null is returned
            // instead of zero, so a missing preference can be told apart from a stored 0.
            return int.TryParse(GetString(key), out intValue) ? intValue : (int?) null;
        }

        public void Set(string key, int value) {
            properties.SetProperty(key, value.ToString());
        }

        public long? GetLong(string key) {
            long longValue;
            return long.TryParse(GetString(key), out longValue) ? longValue : (long?) null;
        }

        public void Set(string key, long value) {
            properties.SetProperty(key, value.ToString());
        }

        public float? GetFloat(string key) {
            float floatValue;
            // Float and double use the current culture both when written with ToString and when
            // parsed here, so a value round-trips only while that culture stays the same.
            return float.TryParse(GetString(key), out floatValue) ? floatValue : (float?) null;
        }

        public void Set(string key, float value) {
            properties.SetProperty(key, value.ToString());
        }

        public double? GetDouble(string key) {
            double doubleValue;
            return double.TryParse(GetString(key), out doubleValue) ? doubleValue : (double?) null;
        }

        public void Set(string key, double value) {
            properties.SetProperty(key, value.ToString());
        }

        public bool? GetBool(string key) {
            bool boolValue;
            // bool.ToString writes "True" or "False", and bool.TryParse ignores case, so these
            // read back; any other text gives null.
            return bool.TryParse(GetString(key), out boolValue) ? boolValue : (bool?) null;
        }

        public void Set(string key, bool value) {
            properties.SetProperty(key, value.ToString());
        }

        public void Clear() {
            properties.Clear();
        }

        public void CopyDataFrom(PlayerPreferences other)
        {
            // Builds a new Properties from the other instance's dictionary instead of keeping a
            // reference to the other's Properties object.
            properties = new Properties(other.properties.ToDictionary());
        }
    }
}
