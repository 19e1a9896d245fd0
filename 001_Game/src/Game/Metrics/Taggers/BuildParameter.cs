/*
 * Turns a key-value pair into a Firebase Analytics parameter, choosing a long, double or string by
 * the value's runtime type.
 */
using System.Collections.Generic;
using Firebase.Analytics;

namespace Game.Metrics.Taggers
{
    public static class BuildParameter
    {
        public static Parameter From(KeyValuePair<string, object> property)
        {
            var value = property.Value;
            if (value is int || value is long || value is short || value is byte)
                return new Parameter(property.Key, System.Convert.ToInt64(value));
            if (value is bool)
                return new Parameter(property.Key, (bool) value ? 1L : 0L);
            if (value is float || value is double || value is decimal)
                return new Parameter(property.Key, System.Convert.ToDouble(value));
            // Null becomes an empty string, and unsigned and other types fall through to ToString.
            return new Parameter(property.Key, value == null ? string.Empty : value.ToString());
        }
    }
}
