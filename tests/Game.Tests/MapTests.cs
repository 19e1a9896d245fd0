/*
 * Runs the whole game scene against a local server through a full player flow. The home screen's
 * play button opens the island map. A tap on a locked stage shows a message popup and leaves the
 * stage deactivated. A tap on a buyable stage spends coins and starts gameplay. RunUntil advances
 * the game until a condition holds or the given limit runs out. The final checks read the server's
 * saved state, to confirm the purchase was stored there as well as in the client.
 */
using System.Linq;
using Game.Facades;
using Game.Inputs;
using Game.Logic;
using Game.Map;
using Game.PlayerData;
using Game.UI;
using Game.UI.Home;
using Garvotor.UI;
using UnityEngine.EventSystems;
using Xunit;

namespace Game.Tests
{
    public class MapTests : HostTest
    {
        [Fact]
        public void HomesPlayButtonOpensTheIslandMapWhereALockedStageShowsItsMessageAndABuyableOneIsBoughtWithCoinsAndStartsItsGame()
        {
            StartServer();
            StartScene();
            // ScTxt follows the soft currency: it shows 500 here and 450 after desert-stage1 is
            // bought, matching the vault's sc of 450 on the server, so that stage costs 50.
            Assert.True(RunUntil(() => UIManager.Instance.GetVisibleScreen() is HomeScreen && HUDText("ScTxt") == "500", 60));

            var home = (HomeScreen)UIManager.Instance.GetVisibleScreen();
            ExecuteEvents.Execute(home.Carousel.PlayButton.gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
            Assert.True(RunUntil(() => UIManager.Instance.GetVisibleScreen() is IslandMapScreen && HUDText("ScTxt") == "500", 30));
            Assert.Equal(GameState.IslandMap, GameLogic.Instance.State);
            Assert.True(AbstractFacade<MapFacade>.Instance.GetIsland("desert").IsActivated);

            Tap("desert-stage2");
            Assert.True(RunUntil(() => UIManager.Instance.GetActivePopups().OfType<MessagePopup>().Any(), 30));
            // Single fails the test unless exactly one message popup is open.
            var locked = UIManager.Instance.GetActivePopups().OfType<MessagePopup>().Single();
            Assert.Equal("This stage is still locked.", locked.MessageText.text);
            ExecuteEvents.Execute(locked.OkButton.gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
            // Confirming the message leaves the locked stage as it was.
            Assert.Equal(StageState.Deactivated, AbstractFacade<MapFacade>.Instance.GetStage("desert-stage2").State);

            Tap("desert-stage1");

            Assert.True(RunUntil(() => HUDText("ScTxt") == "450", 30));
            Assert.Equal(StageState.Activated, AbstractFacade<MapFacade>.Instance.GetStage("desert-stage1").State);
            Assert.True(RunUntil(() => GameLogic.Instance.State == GameState.GamePlay, 30));
            var player = AbstractFacade<PlayerFacade>.Instance;
            var state = ServerState(player.GetUserId(), player.GetUserToken());
            Assert.Equal(450, state["vault"]["sc"].AsInt);
            // The first stage of the server's first island must now be stored as Activated.
            Assert.Equal("Activated", state["world"]["islands"][0]["stages"][0]["state"].Value);
        }

        // A tap on the stage's world object: Unity's OnMouseDown and OnMouseUp reach the input manager.
        static void Tap(string stageId)
        {
            // Single throws when the id matches no stage controller or more than one. The down and
            // up calls come with no time between them, so the press is a tap.
            var stage = UnityEngine.Object.FindObjectsOfType<StageController>().Single(s => s.ComponentId == stageId);
            InputManager.Instance.MouseDown(stage);
            InputManager.Instance.MouseUp(stage);
        }
    }
}
