/*
 * Named boolean flags held only in memory, in one static dictionary shared across the process.
 */
using System.Collections.Generic;

namespace Game
{
    public static class SessionFlags
    {
        private static readonly Dictionary<string, bool> flags = new Dictionary<string, bool>();

        public static void SetFlag(string name, bool value)
        {
            flags[name] = value;
        }

        public static void RemoveFlag(string name)
        {
            flags.Remove(name);
        }

        public static bool GetFlag(string name)
        {
            bool value;
            // Unknown names read as false, so a removed flag and one set to false look the same.
            return flags.TryGetValue(name, out value) && value;
        }
    }
}
