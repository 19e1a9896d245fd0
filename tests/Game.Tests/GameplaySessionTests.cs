/*
 * Drives a Hypercube game through the real scene and the server process from HostTest, tapping
 * scene objects by path. StartHypercube runs the server before the scene and returns only once the
 * constructor is playing. Tap sends one tap and then lets the engine run for a fixed time rather
 * than until a condition holds, so each tap's effects have settled before the next assert. One
 * test checks that a pause blocks floor taps and that the confirmed exit returns Home with the
 * server counting a played and quit random game; the other checks that the confirmed bomb clears
 * the model and play resumes.
 */
using System.Linq;
using Game.Facades;
using Game.Logic;
using Game.Logic.Gameplay;
using Game.Logic.Gameplay.Constructor;
using Game.UI;
using Game.UI.Home;
using Garvotor.UI;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // A Hypercube game paused by its Pause button refuses taps; the pause popup's bomb, once confirmed,
    // starts the model again, and its exit, once confirmed, ends the challenge on the server and goes back Home.
    public class GameplaySessionTests : HostTest
    {
        const string PausePopup = "UIManager/Canvas/PopupsContainer/PauseGamePopup/";

        GameVoxelConstructor StartHypercube()
        {
            StartServer();
            StartScene();
            return PlayHypercubeFromHome();
        }

        void Tap(string path, float seconds = 0.3f)
        {
            Program.Run("tap " + path);
            // The condition is never true, so this just runs frames for the whole period.
            RunUntil(() => false, seconds);
        }

        [Fact]
        public void PausedGameRefusesTapsAndItsConfirmedExitEndsTheChallengeOnTheServerAndGoesBackHome()
        {
            var constructor = StartHypercube();
            Tap(FloorNode);
            Tap("UIManager/Canvas/MainContainer/GameplayScreen/Pause");
            // This tap lands while paused, so the count stays at the one voxel from the first tap.
            Tap(FloorNode);
            Assert.Equal(1, constructor.GameStateData.CurrentCorrectVoxels);

            Tap(PausePopup + "PopupButtons/ExitGameButton");
            Tap("UIManager/Canvas/PopupsContainer/CancelGameConfirmationPopup/OkButton");
            // Home is reached only once the game state is Home and the gameplay camera controller
            // is gone, within 15 s.
            Assert.True(RunUntil(() => GameLogic.Instance.State == GameState.Home && Object.FindObjectOfType<GameCameraController>() == null, 15));
            Assert.False(UIManager.Instance.AnyPopupActive);

            var player = AbstractFacade<PlayerFacade>.Instance;
            var stats = ServerState(player.GetUserId(), player.GetUserToken())["stats"];
            // Played 1, quit 1, won 0: the confirmed exit is recorded as a quit, not a win.
            Assert.Equal(new[] { 1, 1, 0 }, new[] { stats["playedRandom"].AsInt, stats["quitRandom"].AsInt, stats["wonRandom"].AsInt });
        }

        [Fact]
        public void ConfirmedBombRemovesThePlacedVoxelsAndTheGameGoesOn()
        {
            var constructor = StartHypercube();
            Tap(FloorNode);
            Tap(FloorNode);
            Assert.Equal(2, constructor.GameStateData.CurrentCorrectVoxels);

            Tap("UIManager/Canvas/MainContainer/GameplayScreen/Pause");
            Tap(PausePopup + "PopupButtons/ResetGameButton");
            // The bomb asks for confirmation first; nothing is removed until OK is tapped.
            Assert.Equal("Start the model again? The cubes you placed will be lost.",
                GameObject.Find("UIManager/Canvas/FrontContainer/ConfirmationPopup/Message").GetComponent<TMPro.TextMeshProUGUI>().text);
            Tap("UIManager/Canvas/FrontContainer/ConfirmationPopup/OkButton");
            // The model restarts, so the constructor is waited on until it is playing again.
            Assert.True(RunUntil(() => constructor.IsPlaying, 10));
            Assert.Equal(0, constructor.GameStateData.CurrentCorrectVoxels);
            Assert.Empty(constructor.GetComponentsInChildren<VoxelController>());
            Assert.False(UIManager.Instance.AnyPopupActive);

            // Taps after the restart count from zero again.
            Tap(FloorNode);
            Assert.Equal(1, constructor.GameStateData.CurrentCorrectVoxels);
        }
    }
}
