/*
 * Counts correct-voxel placements that come close together in time. Each Update adds one to the
 * streak when the correct-voxel total has risen within 0.7 seconds of the last streak event, and
 * drops the streak to zero once more than 0.7 seconds pass. The best streak is written back to
 * data.MaxStreak.
 */
using UnityEngine;

namespace Game.Logic.Gameplay.Constructor
{
    public class VoxelStreak
    {
        private const float STREAK_TIME = 0.7f;
        private int _currentStreak;
        private int _maxStreak;
        private float _lastStreakTime;
        private int _correctVoxels;

        public int GetCurrentStreak()
        {
            return _currentStreak;
        }

        /// <summary>
        /// Example with the last event at 1.0 s: a new correct voxel seen at 1.5 s raises the
        /// streak. One first seen at 2.3 s resets the streak and is counted on the next call, since
        /// _correctVoxels is not updated on a reset. Several voxels seen in one call add only one.
        /// </summary>
        public void Update(GameplayData data)
        {
            if (data.CurrentElapsedTime - _lastStreakTime > STREAK_TIME)
            {
                _lastStreakTime = data.CurrentElapsedTime;
                _currentStreak = 0;
            }
            else if (data.CurrentCorrectVoxels > _correctVoxels)
            {
                _correctVoxels = data.CurrentCorrectVoxels;
                _currentStreak++;
                _maxStreak = _maxStreak < _currentStreak ? _currentStreak : _maxStreak;
                _lastStreakTime = data.CurrentElapsedTime;
                data.MaxStreak = _maxStreak;
                Debug.Log("Streak  " + _currentStreak);
            }
        }

        public void Reset()
        {
            _currentStreak = 0;
            _maxStreak = 0;
            _correctVoxels = 0;
            _lastStreakTime = 0f;
        }
    }
}
