/*
 * Screen contract for the daily rewards board: show the whole board, then mark a reward as
 * claimed, play its claim animation, or start the challenge for a blueprint tied to that reward.
 */
using Game.DailyReward.Action;

namespace Assets.Scripts.Game.DailyReward.Domain.prize
{
    public interface IDailyRewardsView
    {
        void Show(DailyRewardBoard board);
        /// <summary>
        /// The global:: prefix is needed here because inside Assets.Scripts.Game the bare name Game
        /// resolves to that nested namespace, not the root Game namespace.
        /// </summary>
        void MarkRewardAsClaimed(global::Game.DailyReward.Domain.DailyReward dailyReward);
        void StartChallenge(string blueprintId, global::Game.DailyReward.Domain.DailyReward dailyReward);
        void ShowClaimAnimation(global::Game.DailyReward.Domain.DailyReward reward);
    }
}
