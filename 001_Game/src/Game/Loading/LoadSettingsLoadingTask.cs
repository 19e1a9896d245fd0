/*
 * Fills the static properties of GameSettings from key=value text assets. Update reads the base
 * settings file and then the profile-specific one. Keys ending in ":" plus the main platform go
 * into a separate dictionary with the suffix stripped, and the two dictionaries are merged with
 * Append. Reflection then writes each property marked with SettingsValueAttribute, using the
 * merged value or the attribute's default. A static flag prevents repeated runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Game.Settings;
using Game.Utils.Collections;
using Game.Utils;
using Garvotor.Utils.Assets;
using UnityEngine;

using Debug = UnityEngine.Debug;

namespace Game.Loading
{
    public class LoadSettingsLoadingTask : LoadingTask
    {
        public LoadSettingsLoadingTask(float weight = DefaultWeight) : base(weight)
        {
        }

        protected override IEnumerator Update()
        {
            if (done) yield break;

            // Example: with platform P, the line "timeout:P = 5" is stored under "timeout" in
            // platformProperties.
            string platformSuffix = ":" + EnvironmentUtils.MainPlatform();
            Dictionary<string, string> properties = new Dictionary<string, string>();
            Dictionary<string, string> platformProperties = new Dictionary<string, string>();

            foreach (var path in GetPaths()) {
                var asset = AssetsManager.Load<TextAsset>(path);
                if (asset == null) {
                    // A missing file is skipped, so the other path is still read.
                    Debug.LogFormat("File {0} not found", path);
                    continue;
                }

                yield return null;

                using (TextReader reader = new StringReader(asset.text)) {
                    string line;
                    while ((line = reader.ReadLine()) != null) {
                        int idx = line.IndexOf('=');
                        // Lines without '=' are ignored, as are lines that start with it and would
                        // give an empty key.
                        if (idx > 0) {
                            string key = line.Substring(0, idx).Trim();
                            // Only the first '=' splits the line, so "a=b=c" gives key "a" and
                            // value "b=c".
                            string value = line.Substring(idx+1).Trim();
                            
                            if (key.EndsWith(platformSuffix)) {
                                platformProperties[key.Substring(0, key.Length - platformSuffix.Length)] = value;
                            }
                            else {
                                // Indexer assignment means a key seen again, for example in the
                                // profile file, replaces the earlier value.
                                properties[key] = value;
                            }
                        }
                        // Yields once per line read, so a long file spreads over many steps.
                        yield return null;
                    }
                }
            }

            properties.Append(platformProperties);
            Type settingsValue = typeof(SettingsValueAttribute);
            foreach (PropertyInfo prop in typeof(GameSettings).GetProperties()) {

                // Properties without the attribute are left untouched.
                object[] attrs = prop.GetCustomAttributes(settingsValue, false);
                if (attrs == null || attrs.Length == 0) continue;

                SettingsValueAttribute attr = attrs[0] as SettingsValueAttribute;
                string key = attr.Key;
                // A key absent from every file falls back to the attribute's DefaultValue.
                string strValue =
                    properties.ContainsKey(key) ? properties[key] : attr.DefaultValue;

                // A null or empty value leaves the property at whatever it already holds.
                if (string.IsNullOrEmpty(strValue)) continue;

                // The list branch applies to arrays and to generic types whose open definition is
                // assignable from IList<>.
                if (prop.PropertyType.IsArray || (prop.PropertyType.IsGenericType &&
                    prop.PropertyType.GetGenericTypeDefinition().IsAssignableFrom(typeof(IList<>)))) {

                    string[] valuesArray =
                        strValue.Split(new char[]{','}, StringSplitOptions.RemoveEmptyEntries);

                    var arrayType = prop.PropertyType.IsArray
                        ? prop.PropertyType.GetElementType()
                        : prop.PropertyType.GetGenericArguments()[0];

                    // A T[] is built in both cases; an array also implements IList<T>.
                    Array arrayValues = Array.CreateInstance(arrayType, valuesArray.Length);
                    for (int i=0; i<valuesArray.Length; ++i) {
                        object tmpValue = ReflectionUtils.ConvertToType(arrayType, valuesArray[i]);
                        arrayValues.SetValue(tmpValue, i);
                    }

                    // The target is null because the GameSettings properties are static.
                    prop.SetValue(null, arrayValues, null);
                }
                else {
                    object value = ReflectionUtils.ConvertToType(prop.PropertyType, strValue);
                    prop.SetValue(null, value, null);
                }

                yield return null;
            }

            done = true;
        }

        private IEnumerable<string> GetPaths()
        {
            yield return "Data/settings";
            yield return "Data/settings-" +
                GameSettings.Profile.ToString().ToLower();
        }

        protected static bool done = false;
    }
}
