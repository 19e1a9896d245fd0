/*
 * Case-insensitive enum parsing with a fallback value.
 */
using System;

namespace Game.Utils
{
    public static class StringUtils
    {
        public static T TryParseEnum<T>(string value, T defaultValue) where T : struct
        {
            T result;
            // Numeric strings outside the enum are rejected too: "99" parses but fails IsDefined,
            // so defaultValue is returned.
            return Enum.TryParse(value, true, out result) && Enum.IsDefined(typeof(T), result) ? result : defaultValue;
        }
    }
}
