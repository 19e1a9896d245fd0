/*
 * Mutable per-level state shared by the rules and the gameplay code: voxel counts, streaks, two
 * elapsed-time clocks and usage counters. Reset clears voxel progress and the current streak. It
 * keeps the clocks, TotalErrorsCount, MaxStreak and the counters, so those accumulate across
 * resets. AddElapsedTime advances both clocks, while SetElapsedTime rewrites only the current one.
 * That split lets TimeLimitResetRule and TimeLimitRule measure different spans.
 */
using System.Collections.Generic;
using Game.Logic.Gameplay.Constructor;
using Game.Logic.Gameplay.GameModes;
using UnityEngine;

namespace Game.Logic.Gameplay
{
    public class GameplayData
    {
        public GameplayData(int modelTotalVoxels, int modelTotalObligatoryVoxels, string challengeTextId)
        {
            ModelTotalVoxels = modelTotalVoxels;
            ModelTotalObligatoryVoxels = modelTotalObligatoryVoxels;
            ChallengeTextId = challengeTextId;
            CurrentCorrectVoxelsPerPlatofrm = new Dictionary<string, int>();
            GameMechanic = GameMechanics.Normal;
            State = GameplayState.None;
        }

        public string ChallengeTextId { get; private set; }
        public GameplayState State { get; private set; }
        public GameMechanics GameMechanic { get; private set; }
        public Grades Grades { get; set; }

        public int ModelTotalVoxels { get; private set; }
        public int ModelTotalObligatoryVoxels { get; set; }
        public int CurrentCorrectVoxels { get; set; }
        public int CurrentCorrectObligatoryVoxels { get; set; }
        public int CurrentIncorrectVoxels { get; set; }
        public Dictionary<string, int> CurrentCorrectVoxelsPerPlatofrm { get; private set; }
        public int TotalErrorsCount { get; set; }
        public Transform LastIncorrectVoxel { get; set; }

        public int CorrectVoxelsStreak { get; set; }
        public int MaxStreak { get; set; }

        public float CurrentElapsedTime { get; private set; }
        public float TotalElapsedTime { get; private set; }
        public float TimeLimit { get; private set; }
        public float ExtensionTime { get; set; }
        public int TimeExtensionsCount { get; set; }

        public int CurrentBombsUsed { get; private set; }
        public int ResetCount { get; private set; }
        public int RushModeReadyCount { get; private set; }
        public int RushModeTriggeredCount { get; private set; }

        public int MissingVoxels
        {
            // Clamped at 0, so more correct voxels than the model total gives 0 rather than a
            // negative number.
            get { return Mathf.Max(0, ModelTotalVoxels - CurrentCorrectVoxels); }
        }

        public void Reset()
        {
            CurrentCorrectVoxels = 0;
            CurrentCorrectObligatoryVoxels = 0;
            CurrentIncorrectVoxels = 0;
            // Clears the same dictionary instance, so references obtained through the property
            // stay valid.
            CurrentCorrectVoxelsPerPlatofrm.Clear();
            CorrectVoxelsStreak = 0;
            LastIncorrectVoxel = null;
        }

        public void ChangeState(GameplayState state)
        {
            State = state;
        }

        public void SetGameMode(GameMechanics gameMechanic)
        {
            GameMechanic = gameMechanic;
        }

        public void SetCorrectVoxels(int correctVoxels)
        {
            CurrentCorrectVoxels = correctVoxels;
        }

        public void SetIncorrectVoxels(int incorrectVoxels)
        {
            CurrentIncorrectVoxels = incorrectVoxels;
        }

        public void ResetCorrectVoxelStreak()
        {
            CorrectVoxelsStreak = 0;
        }

        public bool HasAddedVoxels()
        {
            // Counts correct and incorrect placements alike, so any placement at all makes this
            // true.
            return CurrentCorrectVoxels + CurrentIncorrectVoxels > 0;
        }

        public float GetCurrentCorrectVoxelsPercent()
        {
            // An empty model counts as fully done. Example: 30 of 120 gives 25.
            return ModelTotalVoxels == 0 ? 100f : CurrentCorrectVoxels * 100f / ModelTotalVoxels;
        }

        public void AddElapsedTime(float time)
        {
            // Both clocks advance together; only SetElapsedTime makes them diverge.
            CurrentElapsedTime += time;
            TotalElapsedTime += time;
        }

        public void SetElapsedTime(float time)
        {
            // TotalElapsedTime is left untouched, so total-clock rules keep counting.
            CurrentElapsedTime = time;
        }

        public void SetTimeLimit(float timeLimit)
        {
            TimeLimit = timeLimit;
        }

        public void AddBomb()
        {
            // Reset leaves these counters alone, so they grow for the whole level.
            CurrentBombsUsed++;
        }

        public void AddResetGame()
        {
            ResetCount++;
        }

        public void AddRushModeReadyCount()
        {
            RushModeReadyCount++;
        }

        public void AddRushModeTriggeredCount()
        {
            RushModeTriggeredCount++;
        }
    }
}
