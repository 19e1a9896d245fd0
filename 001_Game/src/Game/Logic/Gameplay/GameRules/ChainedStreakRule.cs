/*
 * Rush-mode rule that builds a streak of correctly placed voxels from changes in GameplayData
 * between updates. Each update adds newly correct voxels to the streak and restarts its timer. A
 * new error, or more than maxDeltaTime since the last placement, resets the streak to zero.
 * GameUpdate returns false once the streak reaches streakAmount. While paused, the timer is
 * shifted forward and the counters are resynced, so neither time nor placements during the pause
 * count.
 */
using UnityEngine;

namespace Game.Logic.Gameplay.GameRules
{
    public class ChainedStreakRule : BaseGameRule
    {
        public const string SCREEN_MODULE = "RushModeModule";

        private readonly float _maxDeltaTime;
        private readonly int _streakAmount;
        private int _currentStreak;
        private int _lastCorrectVoxels;
        private int _lastErrors;
        private float _lastPlaceTime;
        private float _pausedTime;
        private bool _paused;

        public ChainedStreakRule(float maxDeltaTime, int streakAmount) : base(RuleType.Result.RUSH_MODE)
        {
            _maxDeltaTime = maxDeltaTime;
            _streakAmount = streakAmount;
        }

        public override string GetScreenModuleName()
        {
            return SCREEN_MODULE;
        }

        public int GetCurrentStreak()
        {
            return _currentStreak;
        }

        public float GetStreakProgressRatio()
        {
            // A zero or negative target counts as complete; otherwise the ratio is the streak over
            // the target, so 3 of 5 gives 0.6.
            return _streakAmount <= 0 ? 1f : Mathf.Clamp01((float) _currentStreak / _streakAmount);
        }

        public float GetRemainingTimeRatio(GameplayData data)
        {
            if (_currentStreak == 0 || _maxDeltaTime <= 0f)
            {
                return 0f;
            }
            // While paused, this uses _pausedTime, the time of the last update, so the ratio holds
            // still.
            float now = _paused ? _pausedTime : data.TotalElapsedTime;
            return Mathf.Clamp01(1f - (now - _lastPlaceTime) / _maxDeltaTime);
        }

        public void PauseRule()
        {
            _paused = true;
        }

        public void ResumeRule()
        {
            _paused = false;
        }

        public override void GameStart(GameplayData data)
        {
            _lastCorrectVoxels = data.CurrentCorrectVoxels;
            _lastErrors = data.TotalErrorsCount;
            // Takes the starting counters as the baseline, so voxels already correct at start are
            // not counted.
            _lastPlaceTime = data.TotalElapsedTime;
        }

        public override bool GameUpdate(GameplayData data)
        {
            float now = data.TotalElapsedTime;
            if (_paused)
            {
                // Shifting _lastPlaceTime by each paused frame's elapsed time keeps the gap
                // constant. For example, a voxel placed at 10 s with a pause from 12 s to 20 s
                // still shows a 2 s gap on resume.
                _lastPlaceTime += now - _pausedTime;
                _pausedTime = now;
                _lastCorrectVoxels = data.CurrentCorrectVoxels;
                _lastErrors = data.TotalErrorsCount;
                return true;
            }
            _pausedTime = now;

            // An error resets the streak even when correct voxels arrived in the same update;
            // those voxels then start the new streak.
            if (data.TotalErrorsCount != _lastErrors)
            {
                _lastErrors = data.TotalErrorsCount;
                _currentStreak = 0;
            }
            else if (_currentStreak > 0 && now - _lastPlaceTime > _maxDeltaTime)
            {
                _currentStreak = 0;
            }

            if (data.CurrentCorrectVoxels > _lastCorrectVoxels)
            {
                _currentStreak += data.CurrentCorrectVoxels - _lastCorrectVoxels;
                _lastPlaceTime = now;
            }
            _lastCorrectVoxels = data.CurrentCorrectVoxels;

            // The streak is not reset after it reaches the target, so later updates keep returning
            // false.
            return _currentStreak < _streakAmount;
        }
    }
}
