/*
 * Drives the daily reward view: it loads the board through GetDailyReward, keeps the board it
 * showed, and routes each claim. A reward that contains a model prize is handed to the view as a
 * challenge instead of being claimed here. Any other reward is claimed and, on success, marked,
 * animated and tracked. OnViewInitialized must have delivered a board before OnClaim is used.
 */
using System;
using Game.Api.Effects;
using Game.DailyReward.Action;
using Game.DailyReward.Domain;
using Assets.Scripts.Game.DailyReward.Domain.prize;

namespace Game.DailyReward.Presentation {
    using DomDailyReward = DailyReward.Domain.DailyReward;

    class DailyRewardPresenter {
        private readonly IDailyRewardsView _view;
        private readonly GetDailyReward _getDailyReward;
        private readonly ClaimDailyReward _claimDailyReward;
        private readonly DailyRewardTracker _dailyRewardTracker;

        private DailyRewardBoard _showedBoard;

        public DailyRewardPresenter(
            IDailyRewardsView view,
            GetDailyReward getDailyReward,
            ClaimDailyReward claimDailyReward,
            DailyRewardTracker dailyRewardTracker
        ) {
            _view = view;
            _getDailyReward = getDailyReward;
            _claimDailyReward = claimDailyReward;
            _dailyRewardTracker = dailyRewardTracker;
        }

        public void OnViewInitialized() {
            _getDailyReward.Do(Show);
        }

        private void Show(DailyRewardBoard board) {
            _showedBoard = board;
            _view.Show(board);
        }

        public void OnClaim(int claimedDay) {
            // A claim made before the board has arrived is rejected.
            if (_showedBoard == null) {
                throw new Exception("View has not been initialized");
            }

            // claimedDay must exist on the shown board, because GetByDay returns null otherwise.
            var reward = _showedBoard.GetByDay(claimedDay);

            if (reward.HasEffect(DailyRewardPrizeType.Model)) {
                _view.StartChallenge(reward.GetRewardBlueprintId(), reward);
            }
            else {
                ClaimReward(reward);
            }
        }

        private void ClaimReward(DomDailyReward reward) {
            _claimDailyReward.Do(
                    reward.Day,
                    _ => {
                        _view.MarkRewardAsClaimed(reward);
                        _view.ShowClaimAnimation(reward);
                        _dailyRewardTracker.TrackRewardCollected(
                                reward.Day,
                                _showedBoard.IsCompleted()
                        );
                    }
            );
        }
    }
}
