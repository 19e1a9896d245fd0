/*
 * Carries the glitch storm settings parsed from JSON and reports GameMechanics.Storm, which the
 * factory maps to GlitchStormGameModeController.
 */
using SimpleJSON;

namespace Game.Logic.Gameplay.GameModes.Definitions {
    public class GlitchStormDefinition : IGameplayMechanicDefinition {
        public GlitchStormDefinition(float minTime, float maxTime, int extraTimePercent, int probability) {
            MinTime = minTime;
            MaxTime = maxTime;
            ExtraTimePercent = extraTimePercent;
            Probability = probability;
        }

        public GameMechanics Name {
            get { return GameMechanics.Storm; }
        }

        public int Probability { get; private set; }
        public int ExtraTimePercent { get; private set; }
        /// <summary>
        /// MinTime and MaxTime bound the random delay, in seconds, between glitches.
        /// GlitchStormGameModeController draws each delay with UnityEngine.Random.Range(MinTime,
        /// MaxTime).
        /// </summary>
        public float MinTime { get; private set; }
        public float MaxTime { get; private set; }

        public static IGameplayMechanicDefinition Create(JSONNode properties) {
            return new GlitchStormDefinition(
                properties["minTime"].AsFloat,
                properties["maxTime"].AsFloat,
                properties["extraTimePercent"].AsInt,
                properties["probability"].AsInt
            );
        }
    }
}
