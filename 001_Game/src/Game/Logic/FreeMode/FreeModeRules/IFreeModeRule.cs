/*
 * Declares one check of a blueprint definition, answered with a FreeModeRuleError.
 */
using Game.GameData;

namespace Game.Logic.FreeMode.FreeModeRules
{
    public interface IFreeModeRule
    {
        FreeModeRuleError ValidateBlueprint(BlueprintDefinition bpDefinition);
    }
}
