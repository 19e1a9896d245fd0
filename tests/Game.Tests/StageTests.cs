/*
 * Builds story stages on the desert map through typed command lines, then checks the win popup,
 * the map afterwards and the server's record. StartOnTheDesertMap brings the game to the map, and
 * StartStage plays a stage once its dialogues are cleared. Build taps the voxel nodes and waits
 * for the WinStagePopup. Continue leaves the popup once its entrance clip has ended. Server checks
 * read ServerState by user id and token, and Label finds a named TextMeshPro text, inactive ones
 * included.
 */
using System.Linq;
using Game.Facades;
using Game.Logic;
using Game.Map;
using Game.PlayerData;
using Game.UI;
using Game.UI.Home;
using Game.Utils;
using Garvotor.UI;
using Garvotor.Utils;
using TMPro;
using UnityEngine;
using UnityStandIn;
using Xunit;

namespace Game.Tests
{
    // Jobs 7, 8, 9 and 31: story stages on the desert map built and won through the host's typed lines, against the server stand-in.
    public class StageTests : HostTest
    {
        [Fact]
        public void AStageWonShowsTheWinPopupAndContinueGoesBackToTheMapWithItsGradeAndTheNextStageOpened()
        {
            StartOnTheDesertMap();

            // Stage 1 with 1 floor tap and 4 inner taps: the cactus' 5 voxels, as its label shows.
            var popup = WinStage(1, 1, 4);
            Assert.Equal("Cactus", popup.modelNameTxt.text);
            Assert.Equal("Voxels: 5", Label(popup.gameObject, "Voxels"));
            Continue(popup);
            // TapDialogueAway returns the dialogue lines it tapped through, and the story line for
            // the finished stage must be among them.
            Assert.Contains("A cactus in the sand: the desert is coming to life!", TapDialogueAway());

            StageController completed = null;
            // The stage is found by ComponentId. After completion its controller is the
            // completed-content prefab, as its name shows.
            Assert.True(RunUntil(() => (completed = Object.FindObjectsOfType<StageController>().FirstOrDefault(s => s.ComponentId == "desert-stage1")) != null, 30));
            var grade = completed.GetComponentInChildren<GradeViewController>(true);
            Assert.Equal("StagesContentCompleted(Clone)", completed.name);
            // Each star reaching full scale means the grade animation has finished.
            Assert.True(RunUntil(() => grade.GradesIcons.All(star => star.transform.localScale == Vector3.one), 10));
            var next = AbstractFacade<MapFacade>.Instance.GetStage("desert-stage2");
            // Once its activation animation is done, the next stage is deactivated but unlocked,
            // and its map label reads "Buy".
            Assert.True(RunUntil(() => next.AnimateActivatedDone, 10));
            Assert.Equal(StageState.Deactivated, next.State);
            Assert.False(next.IsLocked);
            Assert.Equal("Buy", Label(Object.FindObjectsOfType<StageController>().Single(s => s.ComponentId == "desert-stage2").gameObject, "State"));
        }

        // The server grades by the stage's own times (the seed's desert-stage1: [90, 60, 40] seconds), as the stage timer's stars show them.
        [Fact]
        public void AStageBuiltAfterItsThirdTimeIsGradedTwoByTheServerAndTheWinPopup()
        {
            StartOnTheDesertMap();

            StartStage(1);
            // The predicate is never true, so this runs 45 seconds of game time: past the
            // 40-second time, within the 60-second one, hence two stars.
            Engine.RunUntil(() => false, 45);
            var popup = Build(1, 4);
            Assert.True(RunUntil(() => popup.ChallengeDataViewController.GradeViewController.GradesIcons.Count(star => star.transform.localScale == Vector3.one) == 2, 10));
            Assert.Equal(2, Stage1GradeOnTheServer());
        }

        // Without an automatic colour (autoSelectColor and colorlessModels off) the player picks each colour from the cactus' palette: a cube
        // of the wrong colour is a mistake, which stays (disableGlitchVoxels off) until a finger held on it removes it, and the server grades it.
        [Fact]
        public void WithoutAnAutomaticColourAWrongColourIsAMistakeThatAHoldRemovesAndTheServerGrades()
        {
            StartOnTheDesertMap("autoSelectColor=off colorlessModels=off disableGlitchVoxels=off");
            StartStage(1);
            // The "#2" and "#1" suffixes added below pick which of the matching colour items is
            // tapped.
            const string colors = "tap UIManager/Canvas/MainContainer/GameplayScreen/Colors/Items/ListItem(Clone)";
            // The stock labels are sorted so the check doesn't depend on the order of scene
            // objects.
            Assert.Equal(new[] { "1", "4" }, Object.FindObjectsOfType<Game.Logic.Gameplay.Menu.VoxelColorItemView>().Select(i => Label(i.gameObject, "Stock")).OrderBy(s => s));

            Program.Run(colors + "#2");
            // One floor tap with the second colour places a single cube, the only visible voxel,
            // and it isn't correct.
            TapVoxelNodes(1, 0);
            var wrong = Object.FindObjectsOfType<Game.Logic.Gameplay.Constructor.VoxelController>().Single(v => v.IsVisible);
            Assert.False(wrong.IsCorrect);
            // Two seconds pass and the wrong cube is still there, since glitch voxels aren't
            // disabled.
            RunUntil(() => false, 2);
            Assert.True(wrong.IsVisible);
            Program.Run("hold EmptyLevel(Clone)/PlataforAnim/VoxelsContainer/InnerVoxelsContainer/Voxel(Clone)");
            Assert.True(RunUntil(() => !wrong.IsVisible, 5));

            // The build is finished with the first colour; the popup still counts the one error,
            // and the server grades 2.
            Program.Run(colors + "#1");
            var popup = Build(1, 4);
            Assert.Equal("Errors: 1", Label(popup.gameObject, "Errors"));
            Assert.Equal(2, Stage1GradeOnTheServer());
        }

        [Fact]
        public void WithAProfileTheWinShowsTheRankingBeforeTheMap()
        {
            StartOnTheDesertMap();
            // The profile is created before the win, since the ranking is shown only to a player
            // with a profile.
            CreateProfile();

            var popup = WinStage(1, 1, 4);
            Continue(popup);
            RankingView ranking = null;
            Assert.True(RunUntil(() => (ranking = popup.GetComponentInChildren<RankingView>()) != null, 5));
            var names = ranking.GetComponentsInChildren<RankingItemView>().Select(i => i.PlayerNameText.text).ToList();
            Assert.Equal(9, names.Count);
            Assert.Contains("Tester", names);
            // popup == null uses Unity's overloaded equality, which is true once the popup is
            // destroyed; the player's position must also be at most 5.
            Assert.True(RunUntil(() => ranking.UserRankingPlayer.Position <= 5 && popup == null && GameLogic.Instance.State == GameState.IslandMap, 30));
            // The shown count is stored under a key per model; one win shows the ranking once.
            Assert.Equal(1, GameInstances.storage.GetInt("TimesRankingShown_cactus", 0));
        }

        [Fact]
        public void ACompletedStagePreviewsItsStatsAndItsRebuildSendsTheCompletionAgain()
        {
            StartOnTheDesertMap();
            CreateProfile();
            Continue(WinStage(1, 1, 4));
            // The test waits until no popup is open and the map's post-challenge actions are done,
            // so the tap below reaches the completed stage.
            Assert.True(RunUntil(() => UIManager.Instance.GetActivePopups().Count == 0 && GameLogic.Instance.State == GameState.IslandMap
                && GameLogic.Instance.GetGameStateIslandMap().PostChallengeActionsFinished, 30));

            Program.Run("tap IslandMap(Clone)/map_1(Clone)/Stages/Stage1/StagesContentCompleted(Clone)");
            StageModelPreviewPopup preview = null;
            // The preview counts as ready only once its voxel label is filled in.
            Assert.True(RunUntil(() => (preview = UIManager.Instance.GetActivePopups().OfType<StageModelPreviewPopup>().FirstOrDefault()) != null
                && Label(preview.gameObject, "Voxels") == "Voxels: 5", 30));
            Assert.Equal("Cactus", Label(preview.gameObject, "Name"));
            Assert.Equal("Desert", Label(preview.gameObject, "IslandName"));

            Program.Run("tap UIManager/Canvas/PopupsContainer/StageModelPreviewPopup/BtnRebuild");
            var popup = Build(1, 4);
            var player = AbstractFacade<PlayerFacade>.Instance;
            // builtCount 2 shows the rebuild sent the completion to the server a second time.
            Assert.Equal(2, ServerState(player.GetUserId(), player.GetUserToken())["world"]["islands"][0]["stages"][0]["stats"]["builtCount"].AsInt);
            Continue(popup);
            Assert.True(RunUntil(() => popup == null && GameLogic.Instance.State == GameState.IslandMap, 30));
        }

        [Fact]
        public void TheLevelReachedOpensTheLevelUpPopupAndUnlocksTheSecondIslandWhoseMapHomeThenOpens()
        {
            StartOnTheDesertMap();
            Continue(WinStage(1, 1, 4));
            // TappingDialogues wraps the predicate so dialogues are tapped away while polling.
            Assert.True(RunUntil(TappingDialogues(() => GameLogic.Instance.GetGameStateIslandMap()?.PostChallengeActionsFinished == true), 30));
            Assert.True(AbstractFacade<MapFacade>.Instance.GetIsland("volcano").IsLocked);

            Program.Run("tap IslandMap(Clone)/map_1(Clone)/Stages/Stage2/StagesContent(Clone)");
            string levelUp = null;
            // Stage 2 takes 4 floor taps and 1 inner tap. The callback runs on each poll, and ??
            // keeps the first Level label seen, since the level-up popup can close before the win
            // popup appears.
            var win = Build(4, 1, () => levelUp = levelUp ?? UIManager.Instance.GetActivePopups().OfType<LevelUpPopUp>().Select(p => Label(p.gameObject, "Level")).FirstOrDefault());
            Assert.Equal("Level 2!", levelUp);
            Continue(win);
            var lines = TapDialogueAway();
            Assert.Contains("The pyramid is standing! The corgi has a new home.", lines);
            Assert.Contains("One more stage and the desert is complete.", lines);

            UnlockedGameFeaturePopup unlocked = null;
            Assert.True(RunUntil(() => (unlocked = UIManager.Instance.GetActivePopups().OfType<UnlockedGameFeaturePopup>().FirstOrDefault()) != null, 30));
            Assert.Equal("Volcano is unlocked!", Label(unlocked.gameObject, "Message"));
            Assert.False(AbstractFacade<MapFacade>.Instance.GetIsland("volcano").IsLocked);
            Program.Run("tap UIManager/Canvas/PopupsContainer/UnlockedGameFeaturePopup/IslandUnlocked/ConfirmButton");
            // The test waits until the unlock popup is destroyed, the home screen is visible and
            // the volcano card is centred.
            Assert.True(RunUntil(() => unlocked == null && UIManager.Instance.GetVisibleScreen() is HomeScreen && CardCentred("volcano"), 15));

            Program.Run("tap UIManager/Canvas/MainContainer/HomeScreen/Carousel/PlayButton");
            // Play then opens the volcano island, activated, with map_2's first stage on screen.
            Assert.True(RunUntil(() => GameLogic.Instance.GetGameStateIslandMap()?.GetIslandId() == "volcano"
                && AbstractFacade<MapFacade>.Instance.GetIsland("volcano").IsActivated, 30));
            Assert.NotNull(GameObject.Find("IslandMap(Clone)/map_2(Clone)/Stages/Stage1/StagesContent(Clone)"));
        }

        void StartOnTheDesertMap(string serverOptions = "")
        {
            StartServer(serverOptions);
            StartScene();
            // Home with 500 soft currency on the HUD is the expected starting state.
            Assert.True(RunUntil(() => UIManager.Instance.GetVisibleScreen() is HomeScreen && HUDText("ScTxt") == "500", 60));
            Program.Run("tap UIManager/Canvas/MainContainer/HomeScreen/Carousel/PlayButton");
            // The map is ready once its three StageControllers exist.
            Assert.True(RunUntil(() => UIManager.Instance.GetVisibleScreen() is IslandMapScreen && Object.FindObjectsOfType<StageController>().Length == 3, 30));
        }

        // The profile's own command, as the profile popup sends it: the ranking and the completed stage's preview are for a player with a profile.
        void CreateProfile()
        {
            var done = false;
            GameInstances.commandsManager.CreateProfile("Tester", UserGender.FEMALE, 20, UserAvatar.AVATAR_B, null, () => done = true, null);
            Assert.True(RunUntil(() => done, 30));
        }

        WinStagePopup WinStage(int stage, int floorTaps, int innerTaps)
        {
            StartStage(stage);
            return Build(floorTaps, innerTaps);
        }

        // A tap on the desert's stage, its intro dialogue tapped away, until its game plays.
        static void StartStage(int stage)
        {
            Program.Run($"tap IslandMap(Clone)/map_1(Clone)/Stages/Stage{stage}/StagesContent(Clone)");
            // The ?. chain keeps the predicate false until the gameplay state and its constructor
            // exist.
            Assert.True(RunUntil(TappingDialogues(() => GameLogic.Instance.GetGameStateGamePlay()?.Constructor?.IsPlaying == true), 60));
        }

        int Stage1GradeOnTheServer()
        {
            var player = AbstractFacade<PlayerFacade>.Instance;
            // Reads the grade of the first stage on the first island in the server's world state.
            return ServerState(player.GetUserId(), player.GetUserToken())["world"]["islands"][0]["stages"][0]["grade"].AsInt;
        }

        // The model built as the README types it, then its win popup.
        WinStagePopup Build(int floorTaps, int innerTaps, System.Action whileWaiting = null)
        {
            // Build waits for play itself, so it works after StartStage and after a rebuild tap.
            Assert.True(RunUntil(TappingDialogues(() => GameLogic.Instance.GetGameStateGamePlay()?.Constructor?.IsPlaying == true), 60));
            TapVoxelNodes(floorTaps, innerTaps);
            WinStagePopup popup = null;
            Assert.True(RunUntil(() =>
            {
                // whileWaiting runs before each check, so it sees popups that appear only while
                // the test waits.
                whileWaiting?.Invoke();
                return (popup = UIManager.Instance.GetActivePopups().OfType<WinStagePopup>().FirstOrDefault()) != null;
            }, 60));
            return popup;
        }

        // Continue answers once the popup's entrance clip has ended ("OnEnterFinished").
        static void Continue(WinStagePopup popup)
        {
            // The test waits for layer 0 of the animator to be in "Enter" with normalizedTime at
            // least 1, the end of the clip.
            Assert.True(RunUntil(() => popup.PopupAnimator.GetCurrentAnimatorStateInfo(0).IsName("Enter")
                && popup.PopupAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1, 10));
            Program.Run("tap UIManager/Canvas/PopupsContainer/WinStagePopup/BtnBackToMain");
        }

        static string Label(GameObject root, string name)
        {
            // First throws if no text of that name exists under root.
            return root.GetComponentsInChildren<TextMeshProUGUI>(true).First(t => t.name == name).text;
        }
    }
}
