/*
 * Carries the lump slump timing parsed from JSON and reports GameMechanics.Lump, which the factory
 * maps to LumpSlumpGameModeController.
 */
using SimpleJSON;

namespace Game.Logic.Gameplay.GameModes.Definitions {
    public class LumpSlumpDefinition : IGameplayMechanicDefinition {
        public LumpSlumpDefinition(float visibleTime, float hiddenTime, int extraTimePercent, int probability) {
            VisibleTime = visibleTime;
            HiddenTime = hiddenTime;
            ExtraTimePercent = extraTimePercent;
            Probability = probability;
        }

        public GameMechanics Name {
            get { return GameMechanics.Lump; }
        }

        public int ExtraTimePercent { get; private set; }
        public int Probability { get; private set; }
        /// <summary>
        /// Seconds the nodes stay shown, followed by HiddenTime seconds hidden, alternating for the
        /// whole mode. The mode starts in the visible phase.
        /// </summary>
        public float VisibleTime { get; private set; }
        public float HiddenTime { get; private set; }

        public static IGameplayMechanicDefinition Create(JSONNode properties) {
            return new LumpSlumpDefinition(
                properties["visibleTime"].AsFloat,
                properties["hiddenTime"].AsFloat,
                properties["extraTimePercent"].AsInt,
                properties["probability"].AsInt
            );
        }
    }
}
