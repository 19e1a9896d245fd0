/*
 * Holds at most one board in memory; Find returns null until Put is called, and each Put replaces
 * the previous board.
 */
using Game.DailyReward.Action;

namespace Game.DailyReward.Domain {
    public class DailyRewardBoards {
        private DailyRewardBoard _board;

        public DailyRewardBoard Find() {
            return _board;
        }

        public void Put(DailyRewardBoard board) {
            _board = board;
        }
    }
}
