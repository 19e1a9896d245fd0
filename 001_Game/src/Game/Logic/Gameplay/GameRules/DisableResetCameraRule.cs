/*
 * A rule with result NONE and nothing of its own to check; Create builds it without reading any of
 * the JSON properties.
 */
using SimpleJSON;

namespace Game.Logic.Gameplay.GameRules
{
    public class DisableResetCameraRule : BaseGameRule
    {
        public DisableResetCameraRule() : base(RuleType.Result.NONE)
        {
        }

        public static IGameRule Create(JSONNode properties)
        {
            return new DisableResetCameraRule();
        }
    }
}
