/*
 * Loads gameplay settings with a GET to gameplay-settings and maps the response's
 * gameplayMechanics and gameplayTweaks arrays into a GameplaySettings. Each array is turned into
 * definitions by its own factory, and duplicates by Name are removed, keeping the first
 * occurrence, with the comparators defined here. A key that yields no array gives an empty list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Game.Logic.Gameplay.GameModes;
using Game.Logic.Gameplay.GameModes.Definitions;
using Game.Utils.Http;
using SimpleJSON;

namespace Game.Api.Challenges
{
    
    public class GetGameplaySettingsCommand : Command<IGameplaySettings>
    {
        public GetGameplaySettingsCommand()
        {
        }

        public override bool WaitForResponse
        {
            get { return false; }
        }

        public override IHttpRequest CreateRequest()
        {
            var url = GetUrl("gameplay-settings");
            return HttpRequestFactory.Get(url);
        }

        protected override IGameplaySettings MapResponse(JSONNode response)
        {
            var gameplayMechanics = GameplayMechanics(response);
            var gameplayTweaks = GameplayTweaks(response);
            return new GameplaySettings(gameplayTweaks, gameplayMechanics);
        }

        private List<IGameplayTweakDefinition> GameplayTweaks(JSONNode response)
        {
            var definitions = new List<IGameplayTweakDefinition>();
            var jsonGameplayTweaks = response["gameplayTweaks"].AsArray;
            var gameModeFactory = new GameplayTweakFactory();
            
            if (jsonGameplayTweaks != null)
            {
                definitions.AddRange(jsonGameplayTweaks.Cast<JSONNode>().Select(jsonNode =>
                    gameModeFactory.CreateGameplayTweakDefinition(jsonNode)));
            }

            // Distinct keeps the first definition for each Name. GameMechanicComparator treats two
            // null names as equal, so tweaks named a, b, a, null, null reduce to a, b, null.
            return definitions.Distinct(new GameMechanicComparator()).ToList();
        }

        private static List<IGameplayMechanicDefinition> GameplayMechanics(JSONNode response)
        {
            var definitions = new List<IGameplayMechanicDefinition>();
            var jsonGameplayMechanics = response["gameplayMechanics"].AsArray;
            var gameModeFactory = new GameplayMechanicFactory();
            if (jsonGameplayMechanics != null)
            {
                definitions.AddRange(jsonGameplayMechanics.Cast<JSONNode>().Select(jsonNode => 
                    gameModeFactory.CreateGameplayMechanicsDefinition(jsonNode)));
            }

            // Mechanics are deduplicated the same way with GameModeComparator, which calls
            // Name.Equals on the first argument and so needs that Name to be non-null.
            return definitions.Distinct(new GameModeComparator()).ToList();
        }
    }
    
    public class GameplaySettings : IGameplaySettings
    {
        /// <summary>
        /// The first argument is stored in GameplayTweaks and the second in GameplayMechanics;
        /// MapResponse passes tweaks first.
        /// </summary>
        public GameplaySettings(List<IGameplayTweakDefinition> gameMechanicDefinitions, List<IGameplayMechanicDefinition> gameModesDefinitions)
        {
            GameplayMechanics = gameModesDefinitions;
            GameplayTweaks = gameMechanicDefinitions;
        }

        public List<IGameplayMechanicDefinition> GameplayMechanics { get; set; }

        public List<IGameplayTweakDefinition> GameplayTweaks { get; set; }

    }

    /// <summary>
    /// Compares mechanic definitions by Name alone, using ordinal string equality and the matching
    /// string hash.
    /// </summary>
    class GameModeComparator : IEqualityComparer<IGameplayMechanicDefinition>
    {
        public GameModeComparator()
        {
        }

        public bool Equals(IGameplayMechanicDefinition x, IGameplayMechanicDefinition y)
        {
            return x.Name.Equals(y.Name);
        }

        public int GetHashCode(IGameplayMechanicDefinition obj)
        {
            return obj.Name.GetHashCode();
        }
    }
    
    /// <summary>
    /// Compares tweak definitions by Name alone and accepts null names: two nulls are equal and
    /// both hash to 0.
    /// </summary>
    class GameMechanicComparator : IEqualityComparer<IGameplayTweakDefinition>
    {
        public GameMechanicComparator()
        {
        }

        public bool Equals(IGameplayTweakDefinition x, IGameplayTweakDefinition y)
        {
            return object.Equals(x.Name, y.Name);
        }

        public int GetHashCode(IGameplayTweakDefinition obj)
        {
            return obj.Name == null ? 0 : obj.Name.GetHashCode();
        }
    }
}
