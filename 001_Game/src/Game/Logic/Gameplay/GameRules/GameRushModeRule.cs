/*
 * Runs a rush countdown of _duration seconds, measured on the total elapsed clock from _startTime.
 * It keeps the game going until that window runs out. It shares its screen module with
 * ChainedStreakRule.
 */
using UnityEngine;

namespace Game.Logic.Gameplay.GameRules
{
    public class GameRushModeRule : BaseGameRule
    {
        private readonly float _duration;
        private readonly float _startTime;

        public GameRushModeRule(float duration, float startTime) : base(RuleType.Result.NONE)
        {
            _duration = duration;
            _startTime = startTime;
        }

        public override string GetScreenModuleName()
        {
            return ChainedStreakRule.SCREEN_MODULE;
        }

        public float GetRemainingTime(GameplayData data)
        {
            // Example: a duration of 10 started at 25 gives 4 when the total time is 31. Past 35
            // the result clamps to 0.
            return Mathf.Max(0f, _duration - (data.TotalElapsedTime - _startTime));
        }

        public float GetRemainingTimeRatio(GameplayData data)
        {
            // A zero or negative duration gives 0 instead of dividing by it.
            return _duration <= 0f ? 0f : GetRemainingTime(data) / _duration;
        }

        public override bool GameUpdate(GameplayData data)
        {
            // Returns false once the window is spent, so RulesManager records this rule as the
            // completed one.
            return GetRemainingTime(data) > 0f;
        }
    }
}
