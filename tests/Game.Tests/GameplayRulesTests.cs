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
        const string Blueprint = "{\"id\":\"duck\",\"version\":2,\"size\":{\"x\":2,\"y\":1,\"z\":2},\"palette\":[\"#FF0000\",\"#00FF00\"]," +
            "\"voxels\":[{\"position\":\"0|0|0\",\"color\":0},{\"position\":\"1|0|0\",\"color\":1},{\"position\":\"1|0|1\",\"color\":0,\"flags\":[\"optional\"]}]}";

        static RulesManager Manager(string rulesJson, params IGameRule[] extra)
        {
            var manager = new RulesManager();
            manager.AddRules(JSONNode.Parse(rulesJson).AsArray.Cast<JSONNode>().Select(GameRule.CreateRule).ToArray());
            manager.AddRules(extra);
            return manager;
        }

        // Plays frames of dt seconds until a rule completes; returns the completed rule.
        static IGameRule Play(RulesManager manager, GameplayData data, float dt, float maxSeconds, Action<float> onFrame = null)
        {
            data.ChangeState(GameplayState.Playing);
            manager.GameStart(data);
            while (data.TotalElapsedTime < maxSeconds)
            {
                data.AddElapsedTime(dt);
                onFrame?.Invoke(data.TotalElapsedTime);
                if (!manager.GameUpdate(data)) return manager.GameFinish(data);
            }
            return null;
        }

        // What GameVoxelConstructor does when a voxel is placed with a colour (VoxelController compares it with the blueprint's).
        static void Place(GameplayData data, VoxelDefinition voxel, string color)
        {
            if (ColorUtils.FormatColorString(color) == ColorUtils.FormatColorString(voxel.Color))
            {
                data.CorrectVoxelsStreak++;
                data.CurrentCorrectVoxels++;
                if (!voxel.IsOptional()) data.CurrentCorrectObligatoryVoxels++;
            }
            else
            {
                data.ResetCorrectVoxelStreak();
                data.CurrentIncorrectVoxels++;
                data.TotalErrorsCount++;
            }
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
            Assert.Null(manager.GameFinish(data));
        }

        [Fact]
        public void TimeTrialResetAsksForARestartAndCountsAgainFromTheRestart()
        {
            var manager = Manager("[{\"id\":\"TIME_TRIAL_RESET\",\"properties\":{\"time\":2}},{\"id\":\"NOT_A_RULE\"}]");
            var data = new GameplayData(3, 2, "duck");

            Assert.Equal(RuleType.Result.RESET, Play(manager, data, 0.5f, 10f).GetRuleType());
            data.SetElapsedTime(0f);
            Assert.True(manager.GameUpdate(data));
            Assert.Equal(RuleType.Result.RESET, Play(manager, data, 0.5f, 10f).GetRuleType());
            Assert.Equal(4f, data.TotalElapsedTime, 3);
            Assert.Single(manager.Rules);
        }

        [Fact]
        public void ModelIsWonOnlyWhenEveryObligatoryVoxelHasItsColourAndNoWrongOneIsLeft()
        {
            var blueprint = new BlueprintDefinition(JSONNode.Parse(Blueprint));
            var voxels = blueprint.VoxelsDef;
            var manager = Manager("[]", new OptionalVoxelsRule(100, true, RuleType.Result.WIN));
            var data = new GameplayData(voxels.Length, voxels.Count(v => !v.IsOptional()), "duck");
            data.ChangeState(GameplayState.Playing);
            manager.GameStart(data);

            Place(data, voxels[0], "ff0000");
            Place(data, voxels[1], "#FF0000");
            Assert.True(manager.GameUpdate(data));
            Assert.Equal(1, data.TotalErrorsCount);
            Assert.Equal(2, data.MissingVoxels);

            data.CurrentIncorrectVoxels--;
            Place(data, voxels[1], "#00FF00");
            Assert.False(manager.GameUpdate(data));
            Assert.Equal(RuleType.Result.WIN, manager.GameFinish(data).GetRuleType());
            Assert.Equal(1, data.MissingVoxels);
            Assert.True(voxels[2].IsOptional());
        }

        [Fact]
        public void StreakRuleFiresRushModeOnlyForCorrectVoxelsChainedInsideItsWindow()
        {
            var streak = new ChainedStreakRule(0.5f, 3);
            var manager = new RulesManager();
            manager.AddRule(streak);
            var data = new GameplayData(10, 10, "duck");
            var voxelStreak = new VoxelStreak();
            var voxel = new FreeVoxelDefinition(0, 0, 0, "#FF0000");
            float[] correctAt = { 0.2f, 0.4f, 1.5f, 1.7f, 2.5f, 2.7f, 2.9f };
            int placed = 0;

            var finished = Play(manager, data, 0.1f, 5f, t =>
            {
                if (Math.Abs(t - 2.1f) < 0.01f) Place(data, voxel, "#000000");
                if (placed < correctAt.Length && t >= correctAt[placed] - 0.001f) { Place(data, voxel, "#FF0000"); placed++; }
                voxelStreak.Update(data);
            });

            Assert.Same(streak, finished);
            Assert.Equal(RuleType.Result.RUSH_MODE, finished.GetRuleType());
            Assert.Equal(2.9f, data.TotalElapsedTime, 3);
            Assert.Equal(1f, streak.GetStreakProgressRatio());
            Assert.Equal(3, data.MaxStreak);

            streak.SetEnabled(false);
            Assert.True(manager.GameUpdate(data));
            Assert.Same(streak, manager.GetRuleByType<ChainedStreakRule>());
        }

        [Fact]
        public void VoxelsAddedByAPowerUpWhileTheStreakIsPausedDoNotCount()
        {
            var streak = new ChainedStreakRule(0.5f, 3);
            var manager = new RulesManager();
            manager.AddRule(streak);
            var data = new GameplayData(10, 10, "duck");
            var voxel = new FreeVoxelDefinition(0, 0, 0, "#FF0000");

            var finished = Play(manager, data, 0.1f, 3f, t =>
            {
                if (Math.Abs(t - 0.5f) < 0.01f) { Place(data, voxel, "#FF0000"); streak.PauseRule(); }
                if (t > 0.55f && t < 1.55f) Place(data, voxel, "#FF0000");
                if (Math.Abs(t - 1.6f) < 0.01f) streak.ResumeRule();
                if (Math.Abs(t - 1.8f) < 0.01f) Place(data, voxel, "#FF0000");
            });

            Assert.Null(finished);
            Assert.Equal(0, streak.GetCurrentStreak());
            Assert.Equal(12, data.CurrentCorrectVoxels);
        }

        [Fact]
        public void RushModeLastsItsDurationFromWhenItStarted()
        {
            var data = new GameplayData(10, 10, "duck");
            data.AddElapsedTime(4f);
            var rush = new GameRushModeRule(3f, data.TotalElapsedTime);
            var manager = new RulesManager();
            manager.AddRule(rush);

            Assert.Same(rush, Play(manager, data, 0.5f, 20f));
            Assert.Equal(7f, data.TotalElapsedTime, 3);
            Assert.Equal(0f, rush.GetRemainingTimeRatio(data));
            manager.RemoveRule(rush);
            Assert.Null(manager.GetRuleByType<GameRushModeRule>());
        }
    }
}
