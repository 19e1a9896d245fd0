using System.Linq;
using Game.Facades;
using Game.Inputs;
using Game.Logic;
using Game.Logic.Gameplay;
using Game.Logic.Gameplay.Constructor;
using Game.UI;
using Game.UI.Home;
using Garvotor.UI;
using Garvotor.Utils;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // Job 10: a swipe brings Home's Hypercube card to the centre (a tap on it does not), and Play plays the server's random challenge; building its model wins it into the inventory.
    public class HypercubeTests : HostTest
    {
        [Fact]
        public void HypercubeFromHomeBuiltVoxelByVoxelIsWonAndTheServerAddsItsModelToTheInventory()
        {
            StartServer();
            StartScene();
            Assert.True(RunUntil(() => UIManager.Instance.GetVisibleScreen() is HomeScreen
                && Object.FindObjectsOfType<CarouselItemView>().Any(i => i.Identifier.Id == "hypercube"), 60));

            var card = Object.FindObjectsOfType<CarouselItemView>().Single(i => i.Identifier.Id == "hypercube");
            var home = Object.FindObjectOfType<HomeScreen>();
            Click(card.EnterButton);
            Assert.False(RunUntil(() => Mathf.Abs(card.transform.position.x - home.Carousel.CenterAnchor.position.x) < 1, 1));
            var constructor = PlayHypercubeFromHome();
            Assert.Same(Object.FindObjectOfType<GameCameraController>(), GameLogic.Instance.GetGameStateGamePlay().Camera);
            var model = constructor.BluePrintDefinition.VoxelsDef.Select(v => v.Position).ToList();
            foreach (var _ in model)
            {
                var node = constructor.GetComponentsInChildren<VoxelNodeController>()
                    .First(n => n.Visible && n.isActiveAndEnabled && model.Contains(n.NeighborDefinition.Position));
                InputManager.Instance.MouseDown(node);
                InputManager.Instance.MouseUp(node);
                RunUntil(() => true, 0.1f);
            }
            Assert.Equal(new[] { model.Count, 0 }, new[] { constructor.GameStateData.CurrentCorrectVoxels, constructor.GameStateData.CurrentIncorrectVoxels });

            Assert.True(RunUntil(() => UIManager.Instance.GetActivePopups().OfType<WinRandomPopup>().Any(), 30));
            var player = AbstractFacade<PlayerFacade>.Instance;
            var models = ServerState(player.GetUserId(), player.GetUserToken())["inventory"]["models"];
            Assert.Equal("cube", models[0]["blueprintId"].Value);
            Assert.True(AbstractFacade<InventoryFacade>.Instance.IsModelAlreadyOnInventory("cube"));

            Program.Run("tap UIManager/Canvas/PopupsContainer/WinRandomPopup/ContinueButton");
            Assert.True(RunUntil(() => GameLogic.Instance.State == GameState.Home && Object.FindObjectOfType<GameCameraController>() == null, 10));
        }
    }
}
