/*
 * Plays through from a real start to the second desert stage. Stage one is completed on the
 * server, the app is restarted, and the test waits for Home with the stage shown as completed. The
 * Play button and then the Stage2 map node are tapped, with dialogues tapped through until the
 * mode selector appears. While the selector is open, the gameplay constructor already uses the
 * Leak mechanic but is not playing. Once the selector closes, building starts and the background
 * shows the mode's first colour.
 */
using System.Linq;
using Game.Facades;
using Game.Logic;
using Game.Logic.Gameplay.GameModes;
using Game.PlayerData;
using Game.UI;
using Game.UI.Home;
using Game.UI.Popups.Gameplay;
using Game.Utils;
using Garvotor.UI;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // desert-stage2 has the Leak mechanic; its game starts building only after the mode selector has spun and closed.
    public class GameModeTests : HostTest
    {
        [Fact]
        public void AStageWithAMechanicShowsTheModeSelectorAndStartsBuildingInThatModeWhenItCloses()
        {
            StartServer();
            StartScene();
            Assert.True(RunUntil(() => UIManager.Instance.GetVisibleScreen() is HomeScreen, 60));

            // What the cheat panel's CompleteStages does: desert-stage1 completed on the server, then the game restarts.
            var completed = false;
            // Completes one stage on the server and waits for its callback before restarting.
            GameInstances.commandsManager.CompleteManyStages(1, null, () => completed = true);
            Assert.True(RunUntil(() => completed, 30));
            GameLogic.Instance.RestartApp();
            // Waiting for Loading first makes sure the Home checked next comes from the restart
            // and is not the screen from before it.
            Assert.True(RunUntil(() => GameLogic.Instance.State == GameState.Loading, 5));
            Assert.True(RunUntil(() => GameLogic.Instance.State == GameState.Home && UIManager.Instance.GetVisibleScreen() is HomeScreen
                && AbstractFacade<MapFacade>.Instance.GetStage("desert-stage1")?.State == StageState.Completed, 60));
            Assert.True(RunUntil(() => CardCentred("desert"), 5));

            Program.Run("tap UIManager/Canvas/MainContainer/HomeScreen/Carousel/PlayButton");
            Assert.True(RunUntil(() => GameObject.Find("IslandMap(Clone)/map_1(Clone)/Stages/Stage2/StagesContent(Clone)") != null, 30));
            Program.Run("tap IslandMap(Clone)/map_1(Clone)/Stages/Stage2/StagesContent(Clone)");
            // Dialogues before the selector are tapped through while waiting.
            Assert.True(RunUntil(TappingDialogues(() => UIManager.Instance.GetActivePopups().OfType<GameModeSelectorPopup>().Any()), 30));

            var constructor = GameLogic.Instance.GetGameStateGamePlay().Constructor;
            Assert.Equal(GameMechanics.Leak, constructor.GameModeController.GameMechanicName);
            // The constructor already exists with its mechanic while the selector is open, but it
            // does not accept placements yet.
            Assert.False(constructor.IsPlaying);
            Assert.NotNull(Object.FindObjectOfType<StoryTimerProgress>());

            Assert.True(RunUntil(() => constructor.IsPlaying, 10));
            Assert.Empty(UIManager.Instance.GetActivePopups().OfType<GameModeSelectorPopup>());
            Assert.Equal(constructor.GameModeController.BackgroundColors[0], Object.FindObjectOfType<BackgroundFader>().TopColor);
        }
    }
}
