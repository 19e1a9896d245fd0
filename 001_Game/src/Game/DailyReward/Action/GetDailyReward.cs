/*
 * Supplies the daily reward board. It reuses the cached board while that board still has an
 * unlocked reward; otherwise it fetches a new board through the commands manager and caches it
 * before handing it on.
 */
using System;
using Game.Api;
using Game.Api.Effects;
using Game.DailyReward.Domain;

namespace Game.DailyReward.Action {
    public class GetDailyReward {
        private readonly DailyRewardBoards _dailyRewardBoards;
        private readonly ICommandsManager _commandManager;

        public GetDailyReward(DailyRewardBoards dailyRewardBoards, ICommandsManager commandManager) {
            _dailyRewardBoards = dailyRewardBoards;
            _commandManager = commandManager;
        }

        public void Do(System.Action<DailyRewardBoard> onSuccess) {
            if (IsBoardActive()) {
                onSuccess.Invoke(_dailyRewardBoards.Find());
                return;
            }

            ExcecuteCommand(onSuccess);
        }

        private void ExcecuteCommand(System.Action<DailyRewardBoard> onSuccess) {
            _commandManager.GetDailyRewardBoard(board => {
                // Caching comes first, so later calls and ClaimDailyReward find this board.
                _dailyRewardBoards.Put(board);
                onSuccess.Invoke(board);
            });
        }

        private bool IsBoardActive() {
            var board = _dailyRewardBoards.Find();

            if (board == null) {
                return false;
            }

            // A board with no unlocked reward, such as a completed one, leads to a fresh fetch.
            return board.HasUnlockedReward();
        }
    }
}
