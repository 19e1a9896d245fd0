/*
 * Minimal mode definition holding only the extra-time percentage and the selection weight. The
 * factory builds every mechanic name it does not map to a special mode from this class.
 */
using SimpleJSON;

namespace Game.Logic.Gameplay.GameModes.Definitions {
    public class NormalGameDefinition : IGameplayMechanicDefinition {

        public NormalGameDefinition(int extraTimePercent, int probability) {
            ExtraTimePercent = extraTimePercent;
            Probability = probability;
        }

        public GameMechanics Name {
            get { return GameMechanics.Normal; }
        }

        public int ExtraTimePercent { get; private set; }
        public int Probability { get; private set; }

        public static IGameplayMechanicDefinition Create(JSONNode properties) {
            return new NormalGameDefinition(
                properties["extraTimePercent"].AsInt,
                properties["probability"].AsInt
            );
        }
    }
}
