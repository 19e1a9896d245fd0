/*
 * Fetches the player's daily reward board during loading and stores it in the shared daily reward
 * board store. If the feature is disabled or the request fails, an empty board is stored instead.
 * Update polls a local flag that either callback sets, so the task ends only after one of them has
 * run. On success, triggers are re-checked after the board has been stored.
 */
using System.Collections;
using System.Collections.Generic;
using Game.DailyReward.Action;
using Game.DailyReward.Domain;
using Game.Facades;
using Game.Loading;
using Game.Utils;
using UnityEngine;

namespace Assets.Scripts.Game.Loading.Tasks
{
    public class GetDailyRewardsLoadingTask : LoadingTask
    {
        public GetDailyRewardsLoadingTask(float weight) : base(weight)
        {
        }

        protected override IEnumerator Update()
        {
            if (IsDailyRewardDisabled())
            {
                // Storing an empty board means the store still receives a board when the feature
                // is off.
                PutEmptyBoard();
                yield break;
            }

            var done = false;
            GameInstances.commandsManager.GetDailyRewardBoard(
                board =>
                {
                    GameInstances.dailyRewardBoards.Put(board);
                    TriggersFacade.Instance.CheckTriggers();
                    done = true;
                },
                (errorCode, errorMessage) =>
                {
                    // The empty board is stored before logging, so a failed request leaves the
                    // store in the same state as a disabled feature.
                    PutEmptyBoard();
                    Debug.LogError(errorCode + ": " + errorMessage);
                    done = true;
                },
                false);
            // Waits one frame per pass until a callback sets done; if neither callback runs, the
            // task does not complete.
            while (!done)
            {
                yield return null;
            }
        }

        private static void PutEmptyBoard()
        {
            GameInstances.dailyRewardBoards.Put(
                new DailyRewardBoard(string.Empty, new List<global::Game.DailyReward.Domain.DailyReward>()));
        }

        private static bool IsDailyRewardDisabled()
        {
            return !FeatureService.Instance.IsDailyRewardEnabled();
        }
    }
}
