/*
 * A rule whose result is NONE and which adds no behaviour of its own; Create ignores the JSON
 * properties it is given.
 */
using SimpleJSON;

namespace Game.Logic.Gameplay.GameRules
{
    public class DisableBombRule : BaseGameRule
    {
        public DisableBombRule() : base(RuleType.Result.NONE)
        {
        }

        public static IGameRule Create(JSONNode properties)
        {
            return new DisableBombRule();
        }
    }
}
