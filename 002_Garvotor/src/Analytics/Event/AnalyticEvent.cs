/*
 * Describes an analytics event by its key and the names of the properties it requires, and checks
 * a property dictionary against those names. Instances come only from the With factory, because
 * the constructor is private.
 */
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;

namespace Garvotor.Analytics.Event
{
    public class AnalyticEvent
    {
        [UsedImplicitly]
        private AnalyticEvent(string key, params string[] requiredProperties)
        {
            Key = key;
            RequiredProperties = requiredProperties;
        }

        public string Key { get; private set; }
        public string[] RequiredProperties { get; private set; }

        [UsedImplicitly]
        public static AnalyticEvent With(string key, params string[] requiredProperties)
        {
            return new AnalyticEvent(key, requiredProperties);
        }
        
        public bool HasRequieredProperties(Dictionary<string, object> properties)
        {
            // Only keys are checked, not values: required {level, score} against {level: 1} gives
            // false.
            return RequiredProperties.Length == 0 || RequiredProperties.All(properties.ContainsKey);
        }
    }
}
