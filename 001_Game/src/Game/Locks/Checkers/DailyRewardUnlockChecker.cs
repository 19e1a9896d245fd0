/*
 * Unlock condition that holds when the daily reward's ready state equals ReadyToCollect. It fails
 * whenever the reward boards are not loaded, whatever ReadyToCollect says.
 */
using Garvotor.Locks;
using Garvotor.Locks.Checkers;
using Game.DailyReward.Domain;
using Game.Locks.Definitions;
using Game.Utils;
using UnityEngine;

namespace Game.Locks.Checkers
{
    public class DailyRewardUnlockChecker : UnlockChecker<DailyRewardUnlockDefinition>
    {
        protected override bool CheckCondition(DailyRewardUnlockDefinition definition, IOperationContext context)
        {
            // Each check builds a new DailyRewardService over the current boards.
            if (GameInstances.dailyRewardBoards == null ||
                definition.ReadyToCollect != new DailyRewardService(GameInstances.dailyRewardBoards).HasReadyReward())
                return false;

            return true;
        }
    }
}
