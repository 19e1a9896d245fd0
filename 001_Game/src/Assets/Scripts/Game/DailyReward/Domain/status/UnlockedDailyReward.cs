/*
 * Status of a reward that can be claimed from ReadyDate on; IsReady is inclusive, so it is already
 * true at exactly that instant.
 */
using System;

namespace Assets.Scripts.Game.DailyReward.Domain.status {
    public class UnlockedDailyReward : DailyRewardStatus {
        public readonly DateTime ReadyDate;

        public bool IsReady(DateTime now) {
            return now >= ReadyDate;
        }

        public UnlockedDailyReward(DateTime readyDate) {
            ReadyDate = readyDate;
        }
    }
}
