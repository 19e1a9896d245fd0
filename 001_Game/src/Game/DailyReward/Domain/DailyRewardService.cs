/*
 * Reports whether the cached board has a reward ready to collect now, and returns false while no
 * board is cached.
 */
namespace Game.DailyReward.Domain {
    public class DailyRewardService {
        private readonly DailyRewardBoards _boards;

        public DailyRewardService(DailyRewardBoards boards) {
            _boards = boards;
        }

        public bool HasReadyReward() {
            var board = _boards.Find();
            return board != null && board.HasReadyReward();
        }
    }
}
