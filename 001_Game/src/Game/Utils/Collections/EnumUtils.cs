/*
 * Parses a trimmed string into an enum value. It throws ArgumentException for null or for unknown
 * names.
 */
using System;

namespace Game.Utils.Collections
{
    public static class EnumUtils
    {
        public static T Parse<T>(string value, bool ignoreCase = false) where T : struct
        {
            if (value == null) throw new ArgumentException("Cannot parse a null value as " + typeof(T).Name);
            return (T)Enum.Parse(typeof(T), value.Trim(), ignoreCase);
        }
    }
}
