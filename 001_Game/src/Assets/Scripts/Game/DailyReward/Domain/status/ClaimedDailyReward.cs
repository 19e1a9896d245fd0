/*
 * Status of a reward that has been claimed, holding the claim date, which DailyReward sets to
 * midnight of the claim day.
 */
using System;

namespace Assets.Scripts.Game.DailyReward.Domain.status {
    public class ClaimedDailyReward : DailyRewardStatus {
        public readonly DateTime ClaimedDate;

        public ClaimedDailyReward(DateTime claimedDate) {
            ClaimedDate = claimedDate;
        }
    }
}
