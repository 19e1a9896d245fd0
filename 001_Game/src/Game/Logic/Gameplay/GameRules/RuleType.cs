/*
 * Outcome values passed to rule constructors and reported through IGameRule.GetRuleType.
 */
namespace Game.Logic.Gameplay.GameRules
{
    public static class RuleType
    {
        public enum Result
        {
            NONE,
            WIN,
            LOSE,
            RESET,
            LEVEL_COMPLETE,
            RUSH_MODE
        }
    }
}
