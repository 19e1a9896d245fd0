/*
 * Converts a string to a target type, unwrapping Nullable<T> first.
 */
using System;
using System.Globalization;

namespace Game.Utils
{
    public static class ReflectionUtils
    {
        public static object ConvertToType(Type type, string value)
        {
            var target = Nullable.GetUnderlyingType(type) ?? type;
            if (target == typeof(string)) return value;
            // Enum names match case-insensitively; other types parse with the invariant culture,
            // so "1.5" reads as one and a half on any device locale.
            if (target.IsEnum) return Enum.Parse(target, value.Trim(), true);
            return Convert.ChangeType(value.Trim(), target, CultureInfo.InvariantCulture);
        }
    }
}
