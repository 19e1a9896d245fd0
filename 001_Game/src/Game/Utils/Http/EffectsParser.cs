/*
 * Turns a JSON array of effect objects into effect instances. Each effect's type string picks a
 * parser, whose class is found by name in this assembly. All parsers are created once, when the
 * lazily built Instance is first read. Entries that are not objects, have an unknown type, or
 * parse to null are left out.
 */
using System;
using System.Collections.Generic;
using Game.Api.Effects;
using SimpleJSON;
using UnityEngine;

namespace Game.Utils.Http
{
    public class EffectsParser
    {
        private const string TYPE_KEY = "type";

        /// <summary>
        /// Maps each type string to a full class name. Each class needs a public parameterless
        /// constructor and must implement IEffectParser.
        /// </summary>
        private static readonly Dictionary<string, string> ParserTypes = new Dictionary<string, string>
        {
            { "ADD_SOFT_CURRENCY", "Game.Api.Effects.Factories.AddSoftCurrencyParser" },
            { "REMOVE_SOFT_CURRENCY", "Game.Api.Effects.Factories.RemoveSoftCurrencyParser" },
            { "ADD_HARD_CURRENCY", "Game.Api.Effects.Parsers.AddHardCurrencyParser" },
            { "REMOVE_HARD_CURRENCY", "Game.Api.Effects.Parsers.RemoveHardCurrencyParser" },
            { "ADD_MODEL", "Game.Api.Effects.Parsers.AddModelParser" },
            { "ADD_POWER_UP", "Game.Api.Effects.Parsers.AddPowerUpParser" },
            { "UNLOCK_POWER_UP", "Game.Api.Effects.Parsers.UnlockPowerUpParser" },
            { "SET_GRADE", "Game.Api.Effects.Parsers.SetGradeParser" },
            { "SET_LEVEL", "Game.Api.Effects.Parsers.SetLevelParser" }
        };

        private static EffectsParser instance;

        private readonly Dictionary<string, IEffectParser> parsers = new Dictionary<string, IEffectParser>();

        public static EffectsParser Instance
        {
            get { return instance ?? (instance = new EffectsParser()); }
        }

        private EffectsParser()
        {
            foreach (var entry in ParserTypes)
            {
                var type = typeof(EffectsParser).Assembly.GetType(entry.Value);
                // A class name not found in the assembly is skipped, so its type is later logged
                // as unknown.
                if (type != null)
                {
                    parsers[entry.Key] = (IEffectParser)Activator.CreateInstance(type);
                }
            }
        }

        public IEnumerable<IEffect> Parse(JSONArray effects)
        {
            var result = new List<IEffect>();
            // A null array gives an empty list, never null.
            if (effects == null) return result;

            foreach (JSONNode node in effects)
            {
                var properties = node as JSONClass;
                if (properties == null) continue;

                var type = (string)properties[TYPE_KEY];
                IEffectParser parser;
                if (type == null || !parsers.TryGetValue(type, out parser))
                {
                    // The entry is skipped with a warning instead of failing the whole batch.
                    Debug.LogWarningFormat("Unknown effect type {0}", type);
                    continue;
                }

                var effect = parser.Parse(properties);
                if (effect != null) result.Add(effect);
            }
            return result;
        }
    }
}
