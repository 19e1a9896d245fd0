/*
 * Same shape as the other disable rules: result NONE, no added behaviour, and a factory that
 * ignores its JSON input.
 */
using SimpleJSON;

namespace Game.Logic.Gameplay.GameRules
{
    public class DisableCancelRule : BaseGameRule
    {
        public DisableCancelRule() : base(RuleType.Result.NONE)
        {
        }

        public static IGameRule Create(JSONNode properties)
        {
            return new DisableCancelRule();
        }
    }
}
