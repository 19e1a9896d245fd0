/*
 * Carries the twister flow rotation settings parsed from JSON and reports GameMechanics.Tornado.
 */
using SimpleJSON;

namespace Game.Logic.Gameplay.GameModes.Definitions {
    public class TwisterFlowDefinition : IGameplayMechanicDefinition {
        public readonly float MaxSpeedRotation;
        public readonly float MinSpeedRotation;
        /// <summary>
        /// Read from the JSON key "maxChangeRotationSpeed", not from a key named after the field.
        /// </summary>
        public readonly int ChangeRotationSteps;
        public readonly float StepDuration;

        /// <summary>
        /// Arguments are positional, so Create must keep this order: min speed, max speed, change
        /// steps, extra-time percent, probability, step duration. Swapping two arguments of the
        /// same type would compile unnoticed.
        /// </summary>
        public TwisterFlowDefinition(float minSpeedRotation, float maxSpeedRotation, int changeRotationSteps, int extraTimePercent, int probability, float stepDuration) {
            MaxSpeedRotation = maxSpeedRotation;
            MinSpeedRotation = minSpeedRotation;
            ChangeRotationSteps = changeRotationSteps;
            ExtraTimePercent = extraTimePercent;
            Probability = probability;
            StepDuration = stepDuration;
        }

        public int Probability { get; private set; }
        public int ExtraTimePercent { get; private set; }

        public GameMechanics Name {
            get { return GameMechanics.Tornado; }
        }

        public static IGameplayMechanicDefinition Create(JSONNode properties) {
            return new TwisterFlowDefinition(properties["minSpeedRotation"].AsFloat, properties["maxSpeedRotation"].AsFloat,
                properties["maxChangeRotationSpeed"].AsInt, properties["extraTimePercent"].AsInt, properties["probability"].AsInt,
                properties["stepDuration"].AsFloat);
        }
    }
}
