/*
 * Default free mode rule whose validation always passes by returning null, which means no error.
 */
using Game.GameData;

namespace Game.Logic.FreeMode.FreeModeRules
{
    public class BaseFreeModeRule : IFreeModeRule
    {
        public virtual FreeModeRuleError ValidateBlueprint(BlueprintDefinition bpDefinition)
        {
            return null;
        }
    }
}
