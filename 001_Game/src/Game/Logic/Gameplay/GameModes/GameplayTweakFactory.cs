/*
 * Builds tweak definitions from JSON entries. It recognises only the exact, case-sensitive name
 * "rush_mode", and any other name yields an UnknownTweak.
 */
using Game.Logic.Gameplay.GameModes.Definitions;
using Game.Logic.Gameplay.GameModes.Mechanics;
using SimpleJSON;

namespace Game.Logic.Gameplay.GameModes {
    public class GameplayTweakFactory {
        public IGameplayTweakDefinition CreateGameplayTweakDefinition(JSONNode jsonNode) {
            string tweakName = jsonNode["name"].Value;
            JSONNode properties = jsonNode["properties"];
            switch (tweakName) {
                case "rush_mode":
                    return Create(properties);
                default:
                    return new UnknownTweak();
            }
        }

        private RushModeTweakDefinition Create(JSONNode properties) {
            // The JSON times are in milliseconds; RushModeTweakDefinition converts them to
            // seconds.
            return new RushModeTweakDefinition(properties["streakAmount"].AsInt, properties["comboDeltaTimeMillis"].AsFloat,
                properties["rushDurationMillis"].AsFloat);
        }
    }
}
