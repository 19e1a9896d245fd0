/*
 * Fails blueprints that are not large enough in at least two dimensions, returning an
 * "unidimensional" error with a localized message.
 */
using Game.GameData;
using Game.Utils;
using SimpleJSON;

namespace Game.Logic.FreeMode.FreeModeRules
{
    public class MinSizeFreeModeRule : BaseFreeModeRule
    {
        private string _errorDimensions;

        public MinSizeFreeModeRule(int min, string errorDimensions)
        {
            Min = min;
            _errorDimensions = errorDimensions;
        }

        public static MinSizeFreeModeRule Create(JSONNode properties, string errorDimensions)
        {
            return new MinSizeFreeModeRule(properties["min"].AsInt, errorDimensions);
        }  

        public int Min { get; private set; }

        public override FreeModeRuleError ValidateBlueprint(BlueprintDefinition bpDefinition)
        {
            // Passes when any two of depth, height and width reach Min. With Min 3, a 5x1x1 model
            // fails and a 3x3x1 model passes.
            if ((bpDefinition.Depth >= Min && bpDefinition.Height >= Min) ||
                (bpDefinition.Width >= Min && bpDefinition.Height >= Min) ||
                (bpDefinition.Depth >= Min && bpDefinition.Width >= Min)) return null;

            // The message receives the minimum and the number 2, the count of dimensions that must
            // reach it.
            return new FreeModeRuleError("unidimensional", BuildErrorMessage(_errorDimensions, Min, 2));
        }

        private string BuildErrorMessage(string tid, int voxelsCount, int dimensions)
        {
            return GameInstances.LocalizationManager.getText(tid, new string[] { voxelsCount.ToString(), dimensions.ToString() });
        }
    }
}
