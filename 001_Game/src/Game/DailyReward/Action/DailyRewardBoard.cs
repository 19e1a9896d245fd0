/*
 * Holds one collection's rewards as a list and answers board-wide questions about their statuses.
 * Claim marks a day as claimed and raises DailyRewardClaimed, while UnlockNextReward and
 * ActivateDailyReward move the first matching reward forward. All searches go by list order, not
 * by Day.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Game.DailyReward.Domain;

namespace Game.DailyReward.Action {
    public class DailyRewardBoard {
        public DailyRewardBoard(
            string collectionId, List<Domain.DailyReward> rewards) {
            CollectionId = collectionId;
            Rewards = rewards;
        }

        public string CollectionId { get; private set; }
        public List<Domain.DailyReward> Rewards { get; private set; }

        public Domain.DailyReward GetByDay(int day) {
            // Returns null when no reward has that day.
            return Rewards.FirstOrDefault(r => r.Day.Equals(day));
        }

        public void Claim(int day) {
            GetByDay(day).Claim();
            if (DailyRewardClaimed != null) {
                DailyRewardClaimed.Invoke();
            }
        }

        public void UnlockNextReward() {
            // Takes the first locked reward in list order; if none is left, the board stays
            // unchanged.
            var reward = Rewards.FirstOrDefault(r => r.IsLocked());
            if (reward == null) {
                return;
            }

            reward.Unlock();
        }

        public bool IsCompleted() {
            // An empty list counts as completed.
            return Rewards.TrueForAll(reward => reward.IsClaimed());
        }

        public bool HasReadyReward() {
            return Rewards.Any(r => r.IsReady());
        }

        public bool HasUnlockedReward() {
            return Rewards.Any(r => r.IsUnlocked());
        }

        public bool IsEmpty() {
            return Rewards.Count == 0;
        }

        public DateTime GetRewardNextReadyDate() {
            // Once everything is claimed, the next date is one day after the last claimed reward;
            // e.g. a claim at midnight of the 5th gives midnight of the 6th.
            if (IsCompleted()) {
                return Rewards
                             .FindLast(reward => reward.IsClaimed())
                             .GetClaimedDateTime().Value
                       + TimeSpan.FromDays(1);
            }

            // Otherwise an unlocked reward is expected, and its ready date is returned.
            return Rewards
                         .Find(reward => reward.IsUnlocked())
                         .GetReadyDateTime().Value;
        }

        public event ChangedEventHandler DailyRewardClaimed;

        public delegate void ChangedEventHandler();

        public void AddOnDailyRewardClaimedListener(ChangedEventHandler onClaimed) {
            DailyRewardClaimed += onClaimed;
        }

        public void RemoveOnDailyRewardClaimedListener(ChangedEventHandler onClaimed) {
            DailyRewardClaimed -= onClaimed;
        }

        public void ActivateDailyReward() {
            // Makes the first unlocked reward ready at the current time.
            var reward = Rewards.FirstOrDefault(r => r.IsUnlocked());
            if (reward != null) {
                reward.Activate();
            }
        }
    }
}
