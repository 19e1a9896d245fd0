/*
 * Builds challenge rules from JSON arrays of {id, properties} and plays them frame by frame
 * through a RulesManager, checking which rule ends the game and how. Manager parses the array,
 * turns each element into a rule and then adds any extra rule objects. Play sets the state to
 * Playing, starts the manager, then advances elapsed time by a fixed step, calling GameUpdate
 * until it returns false and handing back GameFinish's rule. The tests cover a losing time limit
 * with its extension offer, a resetting time limit played twice, and a rush mode that counts from
 * its own start time.
 */
using System;
using System.Linq;
using Game.GameData;
using Game.Logic.Gameplay;
using Game.Logic.Gameplay.Constructor;
using Game.Logic.Gameplay.GameRules;
using SimpleJSON;
using Xunit;

namespace Game.Tests
{
    // Challenge rules as a challenge's rules[{id,properties}] build them (GameRule.CreateRule), run by RulesManager
    // frame after frame the way GameVoxelConstructor.UpdateGame drives them.
    public class GameplayRulesTests : EngineTest
    {
        static RulesManager Manager(string rulesJson, params IGameRule[] extra)
        {
            var manager = new RulesManager();
            // Each array element goes through GameRule.CreateRule; the reset test below expects an
            // entry with an unknown id to leave no rule in the manager.
            manager.AddRules(JSONNode.Parse(rulesJson).AsArray.Cast<JSONNode>().Select(GameRule.CreateRule).ToArray());
            manager.AddRules(extra);
            return manager;
        }

        // Plays frames of dt seconds until a rule completes; returns the completed rule.
        static IGameRule Play(RulesManager manager, GameplayData data, float dt, float maxSeconds, Action<float> onFrame = null)
        {
            data.ChangeState(GameplayState.Playing);
            manager.GameStart(data);
            // Time is checked before each step, so with dt 0.25 a 3-second limit completes on the
            // twelfth frame, at 3.0; null means no rule completed within maxSeconds.
            while (data.TotalElapsedTime < maxSeconds)
            {
                data.AddElapsedTime(dt);
                // The callback sees the time after the step but before GameUpdate reacts to it.
                onFrame?.Invoke(data.TotalElapsedTime);
                if (!manager.GameUpdate(data)) return manager.GameFinish(data);
            }
            return null;
        }

        [Fact]
        public void TimeTrialEndsTheGameAsLostWhenItsTimeRunsOutAndKeepsItsExtensionOffer()
        {
            var manager = Manager("[{\"id\":\"TIME_TRIAL\",\"properties\":{\"time\":3,\"extension\":{\"time\":30,\"ads\":true}}},{\"id\":\"DISABLE_DELETE\",\"properties\":{}}]",
                new OptionalVoxelsRule(100, true, RuleType.Result.WIN));
            var data = new GameplayData(3, 2, "duck");

            var finished = Play(manager, data, 0.25f, 10f);

            var timeRule = Assert.IsType<TimeLimitRule>(finished);
            Assert.Equal(RuleType.Result.LOSE, timeRule.GetRuleType());
            Assert.Equal(3f, data.TotalElapsedTime, 3);
            Assert.Equal(TimeSpan.FromSeconds(30), timeRule.Extension.Time);
            Assert.True(timeRule.Extension.Ads);
            Assert.NotNull(manager.GetRuleByType<DisableDeleteVoxelRule>());
            // A second GameFinish answers null, so the completed rule is handed back only once.
            Assert.Null(manager.GameFinish(data));
        }

        [Fact]
        public void TimeTrialResetAsksForARestartAndCountsAgainFromTheRestart()
        {
            var manager = Manager("[{\"id\":\"TIME_TRIAL_RESET\",\"properties\":{\"time\":2}},{\"id\":\"NOT_A_RULE\"}]");
            var data = new GameplayData(3, 2, "duck");

            // With 0.5 s steps the 2-second limit completes on the fourth frame.
            Assert.Equal(RuleType.Result.RESET, Play(manager, data, 0.5f, 10f).GetRuleType());
            // Elapsed time goes back to zero as the restart, and the next update must report the
            // game as still running.
            data.SetElapsedTime(0f);
            Assert.True(manager.GameUpdate(data));
            Assert.Equal(RuleType.Result.RESET, Play(manager, data, 0.5f, 10f).GetRuleType());
            // Two full 2-second runs make the 4 s total, so the second run again lasted the rule's
            // whole time.
            Assert.Equal(4f, data.TotalElapsedTime, 3);
            // The NOT_A_RULE entry, which also has no properties, adds nothing.
            Assert.Single(manager.Rules);
        }

        [Fact]
        public void RushModeLastsItsDurationFromWhenItStarted()
        {
            var data = new GameplayData(10, 10, "duck");
            data.AddElapsedTime(4f);
            // The rush starts at 4 s and lasts 3 s, so it must complete at 7 s and not at 3 s.
            var rush = new GameRushModeRule(3f, data.TotalElapsedTime);
            var manager = new RulesManager();
            manager.AddRule(rush);

            // Play does not reset the clock, so the loop resumes from the 4 s already elapsed.
            Assert.Same(rush, Play(manager, data, 0.5f, 20f));
            Assert.Equal(7f, data.TotalElapsedTime, 3);
            // Once the rush has completed, none of its time remains.
            Assert.Equal(0f, rush.GetRemainingTimeRatio(data));
            manager.RemoveRule(rush);
            Assert.Null(manager.GetRuleByType<GameRushModeRule>());
        }
    }
}
