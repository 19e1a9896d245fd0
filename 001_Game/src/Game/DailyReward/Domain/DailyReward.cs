/*
 * One day's reward: its prizes plus a status object that moves from locked to unlocked to claimed.
 * Each status check is a type test on that object, and the injected clock stamps the dates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Game.DailyReward.Domain.prize;
using Assets.Scripts.Game.DailyReward.Domain.status;
using Game.Utils.Infrastructure;

namespace Game.DailyReward.Domain {
    public class DailyReward {
        public readonly List<IDailyRewardPrize> Prizes;
        private DailyRewardStatus _status;

        private readonly IClock _clock;

        public DailyReward(int day, List<IDailyRewardPrize> prizes, DailyRewardStatus status, IClock clock) {
            Day = day;
            Prizes = prizes;
            _status = status;
            _clock = clock;
        }

        public int Day { get; private set; }

        public void Claim() {
            // Stores only the date part, so a claim at 14:30 records midnight of that day.
            _status = new ClaimedDailyReward(_clock.Now().Date);
        }

        public bool IsClaimed() {
            return _status is ClaimedDailyReward;
        }

        public bool HasEffect(DailyRewardPrizeType prizeType) {
            return Prizes.Any(effect => effect.Type == prizeType);
        }

        public string GetRewardBlueprintId() {
            // Expects at least one ModelPrize; First throws when there is none.
            ModelPrize modelPrize = Prizes.First(prize => prize is ModelPrize) as ModelPrize;
            return modelPrize.BlueprintId;
        }

        public bool IsReady() {
            UnlockedDailyReward unlocked = _status as UnlockedDailyReward;
            return unlocked != null && unlocked.IsReady(_clock.Now());
        }

        public bool IsUnlocked() {
            return _status is UnlockedDailyReward;
        }

        public bool IsLocked() {
            return _status is LockedDailyReward;
        }

        public void Unlock() {
            // The reward becomes ready at midnight of the next day; e.g. unlocking at 14:30 on the
            // 5th gives midnight of the 6th.
            _status = new UnlockedDailyReward(_clock.Now().Date + TimeSpan.FromDays(1));
        }

        public DateTime? GetReadyDateTime() {
            UnlockedDailyReward unlocked = _status as UnlockedDailyReward;
            // Null unless the status is unlocked.
            return unlocked?.ReadyDate;
        }

        public DateTime? GetClaimedDateTime() {
            // Null unless the status is claimed.
            ClaimedDailyReward unlocked = _status as ClaimedDailyReward;
            return unlocked?.ClaimedDate;
        }

        public void Activate() {
            // Uses the current time as it is, so IsReady is true at once.
            _status = new UnlockedDailyReward(_clock.Now());
        }
    }
}
