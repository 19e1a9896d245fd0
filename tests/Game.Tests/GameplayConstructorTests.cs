/*
 * Puts the game into its gameplay state with no server. StateResponse feeds the player-state
 * fixture through GetPlayerStateCommand's own mapping, and SettingsResponse does the same for
 * gameplay settings. EnterGameplay adds a cheat UI and a main camera, switches GameLogic to
 * GamePlay with a challenge built from a rules JSON and a blueprint, and waits until the
 * constructor is playing. Tap acts as a player would, picking the voxel's colour before tapping
 * the node next to it, and runs one engine frame. Dispose resets the static features and gameplay
 * mechanics that the rush mode test changes.
 */
using System;
using System.IO;
using System.Linq;
using Game.Api.Challenges;
using Game.Api.States;
using Game.GameData;
using Game.Loading.Tasks;
using Game.Utils;
using Game.Logic;
using Game.Logic.Gameplay;
using Game.Logic.Gameplay.Constructor;
using Game.Logic.Gameplay.GameModes;
using Game.Logic.Gameplay.GameModes.Definitions;
using Game.Logic.Gameplay.GameRules;
using Garvotor.Utils.Assets;
using SimpleJSON;
using UnityEngine;
using UnityStandIn;
using Xunit;

namespace Game.Tests
{
    // The gameplay state as the game enters it: GameStateGamePlay builds its GameVoxelConstructor from the challenge and the blueprint.
    public class GameplayConstructorTests : EngineTest
    {
        /// <summary>
        /// Palette index 0 is red and 1 is green; the third voxel is flagged optional, which leaves
        /// two obligatory voxels.
        /// </summary>
        const string Blueprint = "{\"id\":\"duck\",\"version\":2,\"size\":{\"x\":2,\"y\":1,\"z\":2},\"palette\":[\"#FF0000\",\"#00FF00\"]," +
            "\"voxels\":[{\"position\":\"0|0|0\",\"color\":0},{\"position\":\"1|0|0\",\"color\":1},{\"position\":\"1|0|1\",\"color\":0,\"flags\":[\"optional\"]}]}";

        /// <summary>
        /// Subclassed to reach the command's mapping and post-processing, so a fixture state is
        /// applied just as a server answer would be.
        /// </summary>
        class StateResponse : GetPlayerStateCommand
        {
            public void Receive(JSONNode response) { PostProcess(MapResponse(response)); }
        }

        /// <summary>
        /// Seven single-colour voxels in a row along x; the rush mode test taps five of them, so
        /// the model is never completed.
        /// </summary>
        const string Row = "{\"id\":\"row\",\"version\":1,\"size\":{\"x\":7,\"y\":1,\"z\":1},\"palette\":[\"#FF0000\"],\"voxels\":[" +
            "{\"position\":\"0|0|0\",\"color\":0},{\"position\":\"1|0|0\",\"color\":0},{\"position\":\"2|0|0\",\"color\":0},{\"position\":\"3|0|0\",\"color\":0},{\"position\":\"4|0|0\",\"color\":0},{\"position\":\"5|0|0\",\"color\":0},{\"position\":\"6|0|0\",\"color\":0}]}";

        class SettingsResponse : GetGameplaySettingsCommand
        {
            /// <summary>
            /// Maps settings JSON with the command's own mapper; Dispose maps "{}" to get the
            /// defaults back.
            /// </summary>
            public IGameplaySettings Map(string json) { return MapResponse(JSON.Parse(json)); }
        }

        public GameplayConstructorTests()
        {
            Engine.ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");
        }

        public override void Dispose()
        {
            // Both are static; if they stayed set, rush mode would carry over into later tests.
            GameInstances.availableFeatures = null;
            GameInstances.GameplayMechanicsService.Initialize(new SettingsResponse().Map("{}"));
            base.Dispose();
        }

        static GameVoxelConstructor EnterGameplay(string rulesJson, string blueprint = Blueprint)
        {
            // Applies the player state first, so the game has its data before gameplay starts.
            new StateResponse().Receive(JSON.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "TestResources", "Data", "state", "player-state.json"))));
            UnityEngine.Object.Instantiate(AssetsManager.LoadPrefab("Managers/CheatUI"));
            // Tagged MainCamera so that Unity's Camera.main finds it.
            new GameObject("Main Camera", typeof(Camera), typeof(BackgroundFader)) { tag = "MainCamera" };
            Engine.Step();
            // The challenge always names blueprint duck at version 2; the blueprint definition is
            // passed separately, so its voxels can differ, as Row's do.
            var challenge = new RandomChallengeDefinition(JSONNode.Parse("{\"blueprintId\":\"duck\",\"blueprintVersion\":2,\"rules\":" + rulesJson + "}"));
            GameLogic.Instance.SwitchToState(GameState.GamePlay, new GameStateGamePlayParameters(GameState.Home, challenge,
                new BlueprintDefinition(JSONNode.Parse(blueprint)), new GameplayMechanicFactory().GetDefaultGameModeDefinition()));
            // Waits up to 5 seconds for the constructor to play; the result is not checked here,
            // so a constructor that never starts shows up in the test's own assertions.
            Engine.RunUntil(() => GameLogic.Instance.GetGameStateGamePlay().Constructor?.IsPlaying == true, 5);
            return GameLogic.Instance.GetGameStateGamePlay().Constructor;
        }

        // A player's tap on the node that faces the given empty position, that voxel's colour picked first from the palette (no automatic colour here).
        static void Tap(GameVoxelConstructor constructor, Vector3 position)
        {
            // Takes the target's colour from the blueprint; a position that is not in the
            // blueprint makes First throw.
            var colour = constructor.BluePrintDefinition.VoxelsDef.First(v => v.Position == position).Color;
            UnityEngine.Object.FindObjectsOfType<Game.Logic.Gameplay.Menu.VoxelColorItemView>().First(i => i.Color == colour).ColorSelectedButton.onClick.Invoke();
            // Only visible, active nodes whose neighbour is the target position count, and the
            // first of them is tapped.
            constructor.GetComponentsInChildren<VoxelNodeController>()
                .First(node => node.Visible && node.isActiveAndEnabled && node.NeighborDefinition.Position == position).OnTap();
            // One frame lets the placement take effect before the caller checks the counts.
            Engine.Step();
        }

        [Fact]
        public void PlacingEveryObligatoryVoxelWinsTheModelWithoutItsOptionalOnes()
        {
            // A palette colour that no voxel uses gets no item in the colours menu.
            var constructor = EnterGameplay("[{\"id\":\"TIME_TRIAL\",\"properties\":{\"time\":60}}]", Blueprint.Replace("\"#00FF00\"]", "\"#00FF00\",\"#0000FF\"]"));
            // Ordinal ordering puts #00FF00 before #FF0000, so the check does not depend on menu
            // order.
            Assert.Equal(new[] { "#00FF00", "#FF0000" }, UnityEngine.Object.FindObjectsOfType<Game.Logic.Gameplay.Menu.VoxelColorItemView>().Select(i => i.Color).OrderBy(c => c));
            var data = constructor.GameStateData;
            Assert.Equal(GameplayState.Playing, data.State);

            Tap(constructor, new Vector3(0, 0, 0));
            Assert.Equal(GameplayState.Playing, data.State);
            // The second obligatory voxel completes the model, while the optional voxel at 1|0|1
            // is never placed.
            Tap(constructor, new Vector3(1, 0, 0));

            // Two correct, none wrong, and both correct ones obligatory.
            Assert.Equal(new[] { 2, 0, 2 }, new[] { data.CurrentCorrectVoxels, data.CurrentIncorrectVoxels, data.CurrentCorrectObligatoryVoxels });
            Assert.Equal(GameplayState.Finishing, data.State);
            Assert.False(constructor.IsPlaying);
        }

        [Fact]
        public void AWrongVoxelPreloadedByTheBlueprintCountsAsMissedAndBlocksPlacingUntilRemoved()
        {
            // TrimEnd drops only the final '}' because the character before it is ']', so the
            // appended text closes the object with initialSetup inside it.
            var constructor = EnterGameplay("[]", Blueprint.TrimEnd('}') + ",\"initialSetup\":{\"incorrectVoxels\":[\"1|0|0\"]}}");
            var data = constructor.GameStateData;
            // The preloaded wrong voxel already counts as one incorrect voxel and one error.
            Assert.Equal(new[] { 1, 1 }, new[] { data.CurrentIncorrectVoxels, data.TotalErrorsCount });

            Tap(constructor, new Vector3(0, 0, 0));
            // Still 0 correct, because the tap placed nothing while the wrong voxel stands.
            Assert.Equal(0, data.CurrentCorrectVoxels);

            // Placed blueprint voxels sit in ControllersMatrix, so the one VoxelController outside
            // it is the preloaded wrong voxel, and holding it removes it.
            var placed = constructor.ControllersMatrix.SelectMany(x => x).SelectMany(y => y).ToList();
            constructor.GetComponentsInChildren<VoxelController>().Single(v => !placed.Contains(v)).OnHold();
            Tap(constructor, new Vector3(0, 0, 0));
            Tap(constructor, new Vector3(1, 0, 0));

            // TotalErrorsCount stays at 1 after the removal: the error is kept even though the
            // wrong voxel is gone.
            Assert.Equal(new[] { 2, 0, 1 }, new[] { data.CurrentCorrectVoxels, data.CurrentIncorrectVoxels, data.TotalErrorsCount });
            Assert.Equal(GameplayState.Finishing, data.State);
        }

        [Fact]
        public void TimeTrialEndsTheGameWhenItsTimeRunsOutBeforeTheModelIsComplete()
        {
            var constructor = EnterGameplay("[{\"id\":\"TIME_TRIAL\",\"properties\":{\"time\":3}}]");
            var data = constructor.GameStateData;
            Tap(constructor, new Vector3(0, 0, 0));

            // Waits up to 10 s, which gives the 3 s limit time to expire.
            Engine.RunUntil(() => !constructor.IsPlaying, 10f);

            Assert.Equal(GameplayState.Finishing, data.State);
            // The elapsed time must equal 3 to one decimal place.
            Assert.Equal(3f, data.TotalElapsedTime, 1);
            Assert.Equal(1, data.CurrentCorrectVoxels);
        }

        [Fact]
        public void VoxelsChainedWithinTheStreakWindowReadyTheRushModeThatLastsItsDuration()
        {
            GameInstances.availableFeatures = new FeatureJsonMapper().MakeAvaibleFeatures("{\"features\":[{\"name\":\"rushMode\",\"active\":true}]}");
            GameInstances.GameplayMechanicsService.Initialize(new SettingsResponse().Map(
                "{\"gameplayTweaks\":[{\"name\":\"rush_mode\",\"properties\":{\"streakAmount\":3,\"comboDeltaTimeMillis\":500,\"rushDurationMillis\":3000}}]}"));
            var constructor = Assert.IsType<RushGameVoxelConstructor>(EnterGameplay("[]", Row));
            // This rule instance is kept so that it can be compared with the one present after
            // rush mode ends.
            var streak = constructor.RulesManager.GetRuleByType<ChainedStreakRule>();

            Tap(constructor, new Vector3(0, 0, 0));
            Tap(constructor, new Vector3(1, 0, 0));
            Assert.Equal(2, constructor.GameStateData.CurrentCorrectVoxels);
            Assert.Equal(2, streak.GetCurrentStreak());
            // One second is past the 500 ms combo window, so the streak of 2 drops to 0.
            Engine.Advance(1f);
            Assert.Equal(0, streak.GetCurrentStreak());

            Tap(constructor, new Vector3(2, 0, 0));
            Tap(constructor, new Vector3(3, 0, 0));
            Assert.False(constructor.IsInRushMode);
            // The third chained voxel reaches streakAmount 3: rush mode becomes ready once without
            // starting, and the streak rule is disabled.
            Tap(constructor, new Vector3(4, 0, 0));
            Assert.Equal(1, constructor.GameStateData.RushModeReadyCount);
            Assert.False(streak.IsEnabled);
            Engine.Step();
            // Five of seven voxels are placed, so the game keeps playing.
            Assert.Equal(GameplayState.Playing, constructor.GameStateData.State);

            constructor.StartRushMode();
            Assert.True(constructor.IsInRushMode);
            // Rush mode lasts rushDurationMillis, 3000 ms, well inside the 10 s wait.
            Engine.RunUntil(() => !constructor.IsInRushMode, 10f);
            // After rush mode ends, the rules manager holds a new ChainedStreakRule instead of the
            // disabled one.
            Assert.NotSame(streak, constructor.RulesManager.GetRuleByType<ChainedStreakRule>());
        }

        [Fact]
        public void ConstructorHoldsTheChallengeRulesAndTheBlueprintVoxelsHiddenUntilPlaced()
        {
            var constructor = EnterGameplay("[{\"id\":\"TIME_TRIAL\",\"properties\":{\"time\":3}},{\"id\":\"DISABLE_DELETE\",\"properties\":{}}]");

            Assert.NotNull(constructor);
            Assert.Equal(3f, constructor.RulesManager.GetRuleByType<TimeLimitRule>().TimeLimit);
            Assert.NotNull(constructor.RulesManager.GetRuleByType<DisableDeleteVoxelRule>());
            // The rule's time limit reaches the game state data too.
            Assert.Equal(3f, constructor.GameStateData.TimeLimit);
            Assert.Equal(GameMechanics.Normal, constructor.GameModeController.GameMechanicName);

            // ControllersMatrix holds null wherever there is no voxel, and those entries are
            // dropped.
            var voxels = constructor.ControllersMatrix.SelectMany(x => x).SelectMany(y => y).Where(v => v != null).ToList();
            // The red optional voxel defined at 1|0|1 reports its position as 1,1,0.
            Assert.Equal(new[] { "0,0,0#FF0000", "1,0,0#00FF00", "1,1,0#FF0000" },
                voxels.Select(v => $"{v.GetPosition().x},{v.GetPosition().y},{v.GetPosition().z}{v.CurrentColor}").OrderBy(s => s));
            // Every voxel starts hidden until it is placed.
            Assert.All(voxels, v => Assert.False(v.IsVisible));
            Assert.Equal(3, constructor.GameStateData.ModelTotalVoxels);
            Assert.Equal(constructor.ObligatoryVoxels.Count, constructor.GameStateData.ModelTotalObligatoryVoxels);
            // ObligatoryVoxels leaves out the optional voxel, so its count matches the model's
            // obligatory total.
            Assert.DoesNotContain(constructor.ObligatoryVoxels, v => v.Definition.IsOptional());
        }
    }
}
