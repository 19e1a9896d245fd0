/*
 * String key-value store that reads simple properties text line by line and hands out copies of
 * its contents.
 */
using System.Collections.Generic;
using System.IO;

namespace Game.Utils.Collections
{
    public class Properties
    {
        private readonly Dictionary<string, string> values;

        public Properties()
        {
            values = new Dictionary<string, string>();
        }

        public Properties(IDictionary<string, string> data)
        {
            values = new Dictionary<string, string>(data);
        }

        public void Load(TextReader reader)
        {
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0 || line[0] == '#' || line[0] == '!') continue;
                // The first = or : splits key from value, e.g. "a = b:c" gives key a and value
                // b:c. A line with no separator or an empty key is skipped, and a repeated key
                // keeps its last value.
                int idx = line.IndexOfAny(new[] { '=', ':' });
                if (idx <= 0) continue;
                values[line.Substring(0, idx).Trim()] = line.Substring(idx + 1).Trim();
            }
        }

        public string GetProperty(string key)
        {
            string value;
            // A null key returns null instead of throwing.
            return key != null && values.TryGetValue(key, out value) ? value : null;
        }

        public void SetProperty(string key, string value)
        {
            values[key] = value;
        }

        public void Clear()
        {
            values.Clear();
        }

        public Dictionary<string, string> ToDictionary()
        {
            return new Dictionary<string, string>(values);
        }
    }
}
