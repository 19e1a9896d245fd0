/*
 * Holds the leak-mode settings read from a JSON properties node. It reports GameMechanics.Leak, so
 * the factory builds a CubeLeakGameModeController for it.
 */
using SimpleJSON;

namespace Game.Logic.Gameplay.GameModes.Definitions {
    public class CubeLeakDefinition : IGameplayMechanicDefinition {
        public CubeLeakDefinition(float leakTime, int quantity, float leakProbability, int extraTimePercent, int probability) {
            LeakTime = leakTime;
            Quantity = quantity;
            LeakProbability = leakProbability;
            ExtraTimePercent = extraTimePercent;
            Probability = probability;
        }

        public GameMechanics Name {
            get { return GameMechanics.Leak; }
        }

        /// <summary>
        /// Integer weight used when a random mode is picked, which is separate from
        /// LeakProbability.
        /// </summary>
        public int Probability { get; private set; }
        public int ExtraTimePercent { get; private set; }
        /// <summary>
        /// Seconds between removal attempts, read from the JSON key "time".
        /// </summary>
        public float LeakTime { get; private set; }
        public int Quantity { get; private set; }
        /// <summary>
        /// Percent chance per attempt; LeakController compares it with Random.Range(0, 100).
        /// </summary>
        public float LeakProbability { get; private set; }

        public static IGameplayMechanicDefinition Create(JSONNode properties) {
            return new CubeLeakDefinition(
                properties["time"].AsFloat,
                properties["quantity"].AsInt,
                properties["leakProbability"].AsFloat,
                properties["extraTimePercent"].AsInt,
                properties["probability"].AsInt
            );
        }
    }
}
