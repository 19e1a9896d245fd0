/*
 * Holds rush mode settings, converting the millisecond values from JSON into seconds. Name matches
 * the key that GameplayTweakFactory recognises.
 */
using Game.Logic.Gameplay.GameModes.Definitions;

namespace Game.Logic.Gameplay.GameModes.Mechanics {
    public class RushModeTweakDefinition : IGameplayTweakDefinition {
        public readonly int StreakAmount;
        public readonly float StreakMaxDeltaTimeInSeconds;
        public readonly float RushDurationSeconds;

        public RushModeTweakDefinition(int streakAmount, float comboDeltaTimeMillis, float rushDurationMillis) {
            StreakAmount = streakAmount;
            // Example: 1500 ms becomes 1.5 s.
            StreakMaxDeltaTimeInSeconds = comboDeltaTimeMillis / 1000f;
            RushDurationSeconds = rushDurationMillis / 1000f;
        }

        public string Name {
            get { return "rush_mode"; }
        }
    }
}
