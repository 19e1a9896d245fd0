/*
 * Marks a property with a settings key and an optional default, both kept as strings.
 */
using System;

namespace Game.Settings
{
    [AttributeUsage(AttributeTargets.Property)]
    public class SettingsValueAttribute : Attribute
    {
        public SettingsValueAttribute(string key)
        {
            Key = key;
        }

        public string Key { get; set; }

        /// <summary>
        /// Stays null unless set in the attribute usage, as in DefaultValue = "10000".
        /// </summary>
        public string DefaultValue { get; set; }
    }
}
