/*
 * Unit tests of the daily reward board and of the Hypercube's try refills, run without a server. A
 * FixedClock shared by every DailyRewardDay lets a test move time by setting its Time field. Board
 * builds three days: day 1 claimed yesterday, day 2 unlocked for today, day 3 locked. The
 * Hypercube tests pass explicit dates to Hypercube.Create. The last test round-trips the Hypercube
 * details through the prefs-backed storage.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Game.DailyReward.Domain.prize;
using Assets.Scripts.Game.DailyReward.Domain.status;
using Assets.Scripts.Game.Hypercube;
using Assets.Scripts.Game.Hypercube.Details;
using Assets.Scripts.Game.Hypercube.Infrastructure;
using Game.DailyReward.Action;
using Game.DailyReward.Domain;
using Game.Utils;
using Game.Utils.Infrastructure;
using Xunit;
using DailyRewardDay = Game.DailyReward.Domain.DailyReward;

namespace Game.Tests
{
    public class RewardsTests : EngineTest
    {
        /// <summary>
        /// Now returns whatever Time holds, so every readiness check sees the moment the test
        /// chose; FixedTime is always 0.
        /// </summary>
        class FixedClock : IClock
        {
            public DateTime Time;
            public DateTime Now() { return Time; }
            public DateTime GetDateTime(long timestamp) { return TimeHelper.GetDateTime(timestamp); }
            public float FixedTime() { return 0f; }
        }

        /// <summary>
        /// Tests use Today.Date, which is midnight, for unlock dates, and the afternoon value
        /// itself as the current time.
        /// </summary>
        static readonly DateTime Today = new DateTime(2026, 3, 10, 15, 0, 0);

        static DailyRewardBoard Board(FixedClock clock)
        {
            // All three days share one list holding a single 50 soft currency prize.
            var prize = new List<IDailyRewardPrize> { new SoftCurrencyPrize(50) };
            return new DailyRewardBoard("c1", new List<DailyRewardDay>
            {
                new DailyRewardDay(1, prize, new ClaimedDailyReward(Today.Date.AddDays(-1)), clock),
                new DailyRewardDay(2, prize, new UnlockedDailyReward(Today.Date), clock),
                new DailyRewardDay(3, prize, new LockedDailyReward(), clock)
            });
        }

        [Fact]
        public void DailyRewardBoardOffersTheUnlockedDayOnceItsDateHasCome()
        {
            // One second before today's midnight, day 2's unlock date hasn't come, so nothing is
            // ready.
            var clock = new FixedClock { Time = Today.Date.AddSeconds(-1) };
            var boards = new DailyRewardBoards();
            boards.Put(Board(clock));
            Assert.False(new DailyRewardService(boards).HasReadyReward());

            clock.Time = Today;
            // A new service over the same boards sees the moved clock through the days' shared
            // FixedClock.
            Assert.True(new DailyRewardService(boards).HasReadyReward());
            var board = boards.Find();
            Assert.True(board.GetByDay(2).IsReady());
            Assert.False(board.GetByDay(3).IsReady());
        }

        [Fact]
        public void ClaimingADayUnlocksTheNextForTomorrowAndTheLastClaimCompletesTheBoard()
        {
            var clock = new FixedClock { Time = Today };
            var board = Board(clock);
            var claimed = 0;
            board.AddOnDailyRewardClaimedListener(() => claimed++);

            // Claim fires the listener once. UnlockNextReward then dates day 3 tomorrow, so
            // nothing is ready now and the next ready date is Today.Date plus one day.
            board.Claim(2);
            board.UnlockNextReward();

            Assert.Equal(1, claimed);
            Assert.False(board.HasReadyReward());
            Assert.Equal(Today.Date.AddDays(1), board.GetRewardNextReadyDate());
            clock.Time = Today.Date.AddDays(1);
            Assert.True(board.GetByDay(3).IsReady());

            // Claiming the last day completes the board, yet the next ready date still moves on
            // one day, to Today.Date plus two.
            board.Claim(3);
            board.UnlockNextReward();
            Assert.True(board.IsCompleted());
            Assert.Equal(Today.Date.AddDays(2), board.GetRewardNextReadyDate());
        }

        [Fact]
        public void HypercubeRefillsOneTryPerLoadingTimeUpToTheMaximum()
        {
            // The assertions show 5 as the maximum number of tries and 1620 seconds as the loading
            // time of one try.
            var definition = new HypercubeDefinition(5, 1620);
            var start = Today;

            // Trace: 1 try at the start, then 3340 seconds pass, which is two full periods of 1620
            // plus 100. That gives 3 tries, and loading restarts at start+3240. The remaining time
            // is 1520 for the third refill plus 1620 for the fourth, 3140 in all.
            var partly = Hypercube.Create(new HypercubeDetails(1, start), definition, start.AddSeconds(1620 * 2 + 100));
            Assert.Equal(3, partly.Tries);
            Assert.Equal(start.AddSeconds(1620 * 2), partly.StartLoadingDate);
            Assert.Equal(1520 + 1620, partly.Status().RemainingTimeToFull(start.AddSeconds(1620 * 2 + 100)));

            // A whole day is far more than four periods, so tries cap at 5 and no loading is
            // pending.
            var full = Hypercube.Create(new HypercubeDetails(1, start), definition, start.AddDays(1));
            Assert.Equal(5, full.Tries);
            Assert.Null(full.StartLoadingDate);

            // A play from full spends one try and starts loading at the moment of play.
            var played = full.StartChallenge(start.AddDays(1));
            Assert.Equal(4, played.Tries);
            Assert.Equal(start.AddDays(1), played.StartLoadingDate);
        }

        [Fact]
        public void HypercubeDetailsSurviveTheStoragesAndBonusTriesDoNotLoad()
        {
            // The cache wraps prefs storage; reading through a fresh PrefsHypercubeStorage shows
            // that Put wrote to prefs and not only to the cache.
            var storage = new CachedHypercubeStorage(new PrefsHypercubeStorage(GameInstances.storage));
            Assert.Null(storage.Get());
            storage.Put(new HypercubeDetails(7, null));

            var read = new PrefsHypercubeStorage(GameInstances.storage).Get();
            Assert.Equal(7, read.tries);
            var hypercube = Hypercube.Create(read, new HypercubeDefinition(), Today);
            // A play from 7 stored tries leaves 6 and StartLoadingDate stays null, so spending
            // these tries starts no refill.
            var afterBonus = hypercube.StartChallenge(Today);
            Assert.Equal(6, afterBonus.Tries);
            Assert.Null(afterBonus.StartLoadingDate);
        }
    }
}
