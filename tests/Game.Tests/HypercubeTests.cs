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
    // Job 10: Home's Hypercube card plays the server's random challenge; building its model wins it into the inventory.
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
            Click(card.EnterButton);
            Assert.True(RunUntil(() => true, 1));
            Click(card.EnterButton);
            Assert.True(RunUntil(() => GameLogic.Instance.GetGameStateGamePlay()?.Constructor?.IsPlaying == true, 30));

            var constructor = GameLogic.Instance.GetGameStateGamePlay().Constructor;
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
        }
    }
}
