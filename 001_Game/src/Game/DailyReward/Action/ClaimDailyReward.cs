/*
 * Claims one day's reward on the cached board, unlocks the next locked reward, then sends the
 * claim through the commands manager, whose callback receives the resulting effects.
 */
using System;
using System.Collections.Generic;
using Game.Api;
using Game.Api.Effects;
using Game.DailyReward.Domain;

namespace Game.DailyReward.Action {
    public class ClaimDailyReward {
        private readonly DailyRewardBoards _dailyRewardBoards;
        private readonly ICommandsManager _commandsManager;

        public ClaimDailyReward(DailyRewardBoards dailyRewardBoards, ICommandsManager commandsManager) {
            _dailyRewardBoards = dailyRewardBoards;
            _commandsManager = commandsManager;
        }

        public void Do(int day, System.Action<List<IEffect>> successCallback) {
            var board = _dailyRewardBoards.Find();
            // Claim runs before UnlockNextReward, so the claimed reward is no longer unlocked when
            // the next one opens; a board must already be cached.
            board.Claim(day);
            board.UnlockNextReward();
            _commandsManager.ClaimDailyReward(
                    board.GetByDay(day),
                    successCallback
            );
        }
    }
}
