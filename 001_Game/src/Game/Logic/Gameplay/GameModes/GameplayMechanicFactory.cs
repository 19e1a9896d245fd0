/*
 * Turns JSON mechanic entries into definition objects, picks a definition by name or by a weighted
 * random draw, and builds the matching mode controller. Definitions created by
 * CreateGameplayMechanicsDefinition go into a list. One is then chosen with
 * GetGameModeDefinitionByName or GetRandomGameModeDefinition, and CreateGameModeController wraps
 * it around a GameVoxelConstructor.
 */
using System.Collections.Generic;
using Game.Logic.Gameplay.Constructor;
using Game.Logic.Gameplay.GameModes.Definitions;
using Game.Utils.Collections;
using SimpleJSON;
using UnityEngine;

namespace Game.Logic.Gameplay.GameModes {
    public class GameplayMechanicFactory {

        public IGameplayMechanicDefinition CreateGameplayMechanicsDefinition(JSONNode gameMechanicData) {
            var mechanicName = gameMechanicData["name"].Value;
            var properties = gameMechanicData["properties"];

            // Normal, and any other parsed value, falls to the default branch and builds a
            // NormalGameDefinition.
            switch (EnumUtils.Parse<GameMechanics>(mechanicName, true)) {
                case GameMechanics.Lump:
                    return LumpSlumpDefinition.Create(properties);
                case GameMechanics.Storm:
                    return GlitchStormDefinition.Create(properties);
                case GameMechanics.Tornado:
                    return TwisterFlowDefinition.Create(properties);
                case GameMechanics.Leak:
                    return CubeLeakDefinition.Create(properties);
                default:
                    return NormalGameDefinition.Create(properties);
            }
        }

        public IGameplayMechanicDefinition GetDefaultGameModeDefinition() {
            // Fallback definition with no extra time and a selection weight of 100.
            return new NormalGameDefinition(0, 100);
        }

        public IGameplayMechanicDefinition GetGameModeDefinitionByName(List<IGameplayMechanicDefinition> gameModeDefinitions, GameMechanics gameMechanic){
            // Returns the first match in list order, so any later duplicates are ignored.
            foreach (var gameModeDefinition in gameModeDefinitions) {
                if (gameModeDefinition.Name == gameMechanic) {
                    return gameModeDefinition;
                }
            }

            return GetDefaultGameModeDefinition();
        }

        public IGameplayMechanicDefinition GetRandomGameModeDefinition(List<IGameplayMechanicDefinition> gameModeDefinitions) {
            int sum = 0;
            foreach (var gameModeDefinition in gameModeDefinitions) {
                sum += gameModeDefinition.Probability;
            }

            IGameplayMechanicDefinition randomDefinition = null;
            // UnityEngine.Random.Range with int arguments excludes the upper bound, so the draw
            // lies in 0..sum inclusive.
            int cumulativeProbability = Random.Range(0, sum+1);
            // Walks the list, subtracting each weight until one weight covers the remainder.
            // Example: weights 50, 30 and 20 give a sum of 100. A draw of 60 skips the first (50 <
            // 60) and leaves 10, so the second is chosen (30 >= 10).
            foreach (var gameModeDefinition in gameModeDefinitions) {
                if (gameModeDefinition.Probability >= cumulativeProbability) {
                    randomDefinition = gameModeDefinition;
                    break;
                }
                cumulativeProbability -= gameModeDefinition.Probability;
            }

            // An empty list gives a sum of 0 and a draw of 0, and there is nothing to iterate, so
            // execution reaches here and null is returned.
            if (randomDefinition == null) {
                Debug.LogError("Null game mode selected ");
            }

            return randomDefinition;
        }

        public GameModeControllerBase CreateGameModeController(IGameplayMechanicDefinition gameplayMechanicDefinition, GameVoxelConstructor constructor) {
            // Switches on Name and casts with as, so a definition's Name must match its concrete
            // class. On a mismatch, null is passed to the controller's constructor.
            switch (gameplayMechanicDefinition.Name) {
                case GameMechanics.Lump:
                    return new LumpSlumpGameModeController(constructor, gameplayMechanicDefinition as LumpSlumpDefinition);
                case GameMechanics.Storm:
                    return new GlitchStormGameModeController(constructor, gameplayMechanicDefinition as GlitchStormDefinition);
                case GameMechanics.Tornado:
                    return new TwisterFlowGameModeController(constructor, gameplayMechanicDefinition as TwisterFlowDefinition);
                case GameMechanics.Leak:
                    return new CubeLeakGameModeController(constructor, gameplayMechanicDefinition as CubeLeakDefinition);
                default:
                    return new NormalGameModeController(constructor, gameplayMechanicDefinition);
            }
        }
    }
}
