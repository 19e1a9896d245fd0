/*
 * A time limit checked against the current elapsed clock instead of the total one. When exceeded
 * it reports RESET rather than LOSE.
 */
using SimpleJSON;

namespace Game.Logic.Gameplay.GameRules
{
    public class TimeLimitResetRule : TimeLimitRule
    {
        public TimeLimitResetRule(float timeLimit, TimeExtension extension) : base(timeLimit, extension, RuleType.Result.RESET)
        {
        }

        public static IGameRule CreateResetRule(JSONNode properties)
        {
            return new TimeLimitResetRule(properties["time"].AsFloat, CreateExtension(properties["extension"]));
        }

        protected override float ElapsedTime(GameplayData data)
        {
            // GameplayData.SetElapsedTime can rewrite this clock while the total keeps growing. So
            // this limit counts from the last time the clock was set.
            return data.CurrentElapsedTime;
        }
    }
}
