/*
 * Wraps a string-keyed dictionary of event or user properties.
 */
using System.Collections.Generic;

namespace Garvotor.Analytics.Data
{
    public class Properties
    {
        public Properties(Dictionary<string, object> data)
        {
            Data = data;
        }

        /// <summary>
        /// Builds a fresh dictionary on every read, so mutating one Empty never affects another.
        /// </summary>
        public static Properties Empty
        {
            get { return new Properties(new Dictionary<string, object>()); }
        }

        public Dictionary<string, object> Data { get; private set; }
    }
}
