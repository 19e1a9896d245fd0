/*
 * A NONE-result rule with no logic of its own; its factory discards the JSON properties and always
 * builds a fresh instance.
 */
using SimpleJSON;

namespace Game.Logic.Gameplay.GameRules
{
    public class DisableDeleteVoxelRule : BaseGameRule
    {
        public DisableDeleteVoxelRule() : base(RuleType.Result.NONE)
        {
        }

        public static IGameRule Create(JSONNode properties)
        {
            return new DisableDeleteVoxelRule();
        }
    }
}
