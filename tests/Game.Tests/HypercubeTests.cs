/*
 * Plays two Hypercube challenges in a row from Home against the server process and checks how
 * tries, the inventory and the no-more-tries popup follow. Two tries are put in the game's own
 * storage before the server and scene start. Each pass waits for the server's random challenge
 * with the expected blueprint, taps Play and checks that starting the game spent a try. It then
 * builds the model with BuildModel, waits for the win popup and checks the server's inventory and
 * the inventory facade before continuing back Home. With no tries left, Play opens the
 * no-more-tries popup instead of a game; its Close gives nothing back, while its video adds one
 * try that the next Play spends.
 */
using System.Linq;
using Assets.Scripts.Game.Hypercube.Details;
using Assets.Scripts.Game.Hypercube.Infrastructure;
using Game.Facades;
using Game.Inputs;
using Game.Logic;
using Game.Logic.Gameplay;
using Game.Logic.Gameplay.Constructor;
using Game.UI;
using Game.UI.Home;
using Game.Utils;
using Garvotor.Game.UI.Popups.NoMoreHypercubesPopup;
using Garvotor.UI;
using Garvotor.Utils;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // A swipe brings Home's Hypercube card to the centre (a tap on it does not), and Play plays the server's random challenge; building its model wins it
    // into the inventory, the next challenge is fetched, and each game spends a try (two left here, set in the game's own storage) until the no-more-tries popup, whose rewarded video gives one more.
    public class HypercubeTests : HostTest
    {
        [Fact]
        public void TwoHypercubesInARowAreWonIntoTheServersInventoryEachSpendingATryThenTheNoMoreHypercubesPopupOpens()
        {
            // The tries are stored before StartScene, so they are already there when the scene
            // boots.
            new PrefsHypercubeStorage(GameInstances.storage).Put(new HypercubeDetails(2, null));
            StartServer();
            StartScene();
            Assert.True(RunUntil(() => UIManager.Instance.GetVisibleScreen() is HomeScreen
                && Object.FindObjectsOfType<CarouselItemView>().Any(i => i.Identifier.Id == "hypercube"), 60));

            var card = Object.FindObjectsOfType<CarouselItemView>().Single(i => i.Identifier.Id == "hypercube");
            var home = Object.FindObjectOfType<HomeScreen>();
            // Clicking the card's enter button must not move it to the centre: within 1 s it stays
            // more than one unit away.
            Click(card.EnterButton);
            Assert.False(RunUntil(() => Mathf.Abs(card.transform.position.x - home.Carousel.CenterAnchor.position.x) < 1, 1));
            // A drag of 600 to the left brings the Hypercube card to the centre.
            Program.Run("drag UIManager/Canvas/MainContainer/HomeScreen/Carousel/Scroll -600 0");
            Assert.True(RunUntil(HypercubeCentred, 5));

            var player = AbstractFacade<PlayerFacade>.Instance;
            // The cube is played first, then the duck; the number is the tries left once each game
            // has started.
            foreach (var (blueprint, triesLeft) in new[] { ("cube", 1), ("duck", 0) })
            {
                // The next challenge is only ready once the server's random challenge has the
                // expected blueprint and the card is centred again.
                Assert.True(RunUntil(() => player.GetRandomChallenge()?.BlueprintId == blueprint && HypercubeCentred(), 10));
                Program.Run("tap UIManager/Canvas/MainContainer/HomeScreen/Carousel/PlayButton");
                Assert.True(RunUntil(() => GameLogic.Instance.GetGameStateGamePlay()?.Constructor?.IsPlaying == true, 30));
                // The try is spent when the game starts, before the model is built.
                Assert.Equal(triesLeft, GameInstances.hypercubeService.Get().Tries);

                var constructor = GameLogic.Instance.GetGameStateGamePlay().Constructor;
                Assert.Same(Object.FindObjectOfType<GameCameraController>(), GameLogic.Instance.GetGameStateGamePlay().Camera);
                var model = BuildModel(constructor);
                // Every voxel of the model was placed correctly and none was wrong.
                Assert.Equal(new[] { model.Count, 0 }, new[] { constructor.GameStateData.CurrentCorrectVoxels, constructor.GameStateData.CurrentIncorrectVoxels });

                Assert.True(RunUntil(() => UIManager.Instance.GetActivePopups().OfType<WinRandomPopup>().Any(), 30));
                var models = ServerState(player.GetUserId(), player.GetUserToken())["inventory"]["models"].Childs.Select(m => m["blueprintId"].Value);
                Assert.Contains(blueprint, models);
                Assert.True(AbstractFacade<InventoryFacade>.Instance.IsModelAlreadyOnInventory(blueprint));

                Program.Run("tap UIManager/Canvas/PopupsContainer/WinRandomPopup/ContinueButton");
                Assert.True(RunUntil(() => GameLogic.Instance.State == GameState.Home && Object.FindObjectOfType<GameCameraController>() == null
                    && Object.FindObjectOfType<HomeScreen>() != null, 10));
                // Back Home, the wait blocker must be off again.
                Assert.False(UIManager.Instance.waitBlocker.activeSelf);
            }
            // After the second win, Home shows a reward item and the completed-collection popup,
            // which must be closed before Play is tapped again.
            Assert.True(RunUntil(() => Object.FindObjectOfType<RewardItemView>() != null, 3));
            Assert.True(RunUntil(() => UIManager.Instance.GetActivePopups().Any(p => p.name == "CompletedCollectionPopup"), 3));
            Program.Run("tap UIManager/Canvas/PopupsContainer/CompletedCollectionPopup/Close");
            Assert.True(RunUntil(() => !UIManager.Instance.GetActivePopups().Any(), 2));

            Assert.True(RunUntil(HypercubeCentred, 5));
            Program.Run("tap UIManager/Canvas/MainContainer/HomeScreen/Carousel/PlayButton");
            // With no tries left, Play opens the popup and the game state stays Home.
            Assert.True(RunUntil(() => UIManager.Instance.GetActivePopups().OfType<NoMoreHypercubesPopup>().Any(), 2));
            Assert.Equal(GameState.Home, GameLogic.Instance.State);
            Assert.Equal(0, GameInstances.hypercubeService.Get().Tries);

            // The popup's Close gives nothing; its video, once it rewards, gives the one try it offered, and Play spends it.
            Program.Run("tap UIManager/Canvas/PopupsContainer/NoMoreHypercubesPopup/CloseButton");
            // The Close button shuts the popup without giving a try: the next Play opens the popup
            // again with tries still at zero.
            Assert.True(RunUntil(() => !UIManager.Instance.GetActivePopups().Any(), 2));
            Program.Run("tap UIManager/Canvas/MainContainer/HomeScreen/Carousel/PlayButton");
            Assert.True(RunUntil(() => UIManager.Instance.GetActivePopups().OfType<NoMoreHypercubesPopup>().Any(), 2));
            Assert.Equal(0, GameInstances.hypercubeService.Get().Tries);
            Program.Run("tap UIManager/Canvas/PopupsContainer/NoMoreHypercubesPopup/VideoButton");
            // The video's reward raises tries to 1.
            Assert.True(RunUntil(() => GameInstances.hypercubeService.Get().Tries == 1, 3));
            Program.Run("tap UIManager/Canvas/MainContainer/HomeScreen/Carousel/PlayButton");
            Assert.True(RunUntil(() => GameLogic.Instance.GetGameStateGamePlay()?.Constructor?.IsPlaying == true, 30));
            // This Play starts a game and spends the try the video gave.
            Assert.Equal(0, GameInstances.hypercubeService.Get().Tries);
        }
    }
}
