/*
 * Fails a blueprint whose palette has fewer colours than the configured minimum. It returns a
 * "few_colors" error whose localized text is filled in with that minimum.
 */
using Game.GameData;
using Game.Utils;
using SimpleJSON;

namespace Game.Logic.FreeMode.FreeModeRules
{
    public class MinColorsFreeModeRule : BaseFreeModeRule
    {
        private string _errorMinColors;

        public MinColorsFreeModeRule(int min, string errorMinColors)
        {
            Min = min;
            _errorMinColors = errorMinColors;
        }

        public static MinColorsFreeModeRule Create(JSONNode properties, string errorMinColors)
        {
            return new MinColorsFreeModeRule(properties["min"].AsInt, errorMinColors);
        }  

        public int Min { get; private set; }

        public override FreeModeRuleError ValidateBlueprint(BlueprintDefinition bpDefinition)
        {
            // Example with Min 3: a two-colour palette fails, while three or more colours pass.
            if (bpDefinition.Palette.Length < Min)
            {
                return new FreeModeRuleError("few_colors", BuildErrorMessage(_errorMinColors, Min));
            }
            return null;
        }

        /// <summary>
        /// The count is passed as the single argument to the localized text.
        /// </summary>
        private string BuildErrorMessage(string tid, int colorsCount)
        {
            return GameInstances.LocalizationManager.getText(tid, new string[] { colorsCount.ToString() });
        }
    }
}
