/*
 * Covers the boot in two cases. With the server up, a guest is signed up and reaches Home with the
 * server's wallet and shop. With the server down, the connection problem popup's OK is pressed
 * until the server, started later, answers.
 */
using System.Linq;
using Game.Facades;
using Game.Logic;
using Game.UI;
using Game.UI.Home;
using Garvotor.UI;
using UnityEngine.EventSystems;
using Xunit;

namespace Game.Tests
{
    // The boot from GameLogic, on the scene the example host builds, against the server stand-in (stubs/GameServer) started on a free port.
    public class BootTests : HostTest
    {
        [Fact]
        public void BootSignsUpAGuestLoadsItsStateShowsHomeWithItsWalletAndTheShopButtonOpensTheServersProducts()
        {
            StartServer();
            StartScene();

            // Home alone is not enough: the wait also needs the soft-currency text filled before
            // the HUD is compared with the vault.
            Assert.True(RunUntil(() => GameLogic.Instance.State == GameState.Home && !string.IsNullOrEmpty(HUDText("ScTxt")), 60));

            var player = AbstractFacade<PlayerFacade>.Instance;
            Assert.False(string.IsNullOrEmpty(player.GetUserId()));
            var vault = ServerState(player.GetUserId(), player.GetUserToken())["vault"];
            Assert.IsType<HomeScreen>(UIManager.Instance.GetVisibleScreen());
            Assert.Equal(vault["sc"].AsInt.ToString(), HUDText("ScTxt"));
            Assert.Equal(vault["hc"].AsInt.ToString(), HUDText("HcTxt"));

            var home = (HomeScreen)UIManager.Instance.GetVisibleScreen();
            // The click goes straight to the button's pointer click handler through ExecuteEvents,
            // without a screen position.
            ExecuteEvents.Execute(home.ShopButton.gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
            // The shop is ready once four product views exist; only two of them, reading 500 and
            // 3000, sit in the soft-currency grid.
            Assert.True(RunUntil(() => UnityEngine.Object.FindObjectsOfType<ShopProductView>().Length == 4, 10));
            var shop = UIManager.Instance.GetActivePopups().OfType<ShopPopup>().Single();
            Assert.Equal(new[] { "500", "3000" }, shop.SCGrid.GetComponentsInChildren<TMPro.TextMeshProUGUI>().Where(t => t.name == "Quantity").Select(t => t.text));
        }

        [Fact]
        public void ServerDownShowsTheConnectionProblemPopupAndItsRetryGoesOnOnceTheServerAnswers()
        {
            StartScene();

            Assert.True(RunUntil(() => UIManager.Instance.GetActivePopups().Any(p => p is MessagePopup), 30));
            var popup = UIManager.Instance.GetActivePopups().OfType<MessagePopup>().First();
            Assert.Equal("There was a problem connecting to the server. Try again.", popup.MessageText.text);
            Assert.NotEqual(GameState.Home, GameLogic.Instance.State);

            StartServer();
            Assert.True(RunUntil(() =>
            {
                // Each frame clicks OK on every message popup not already closing, so each popup
                // shown while the retries run is answered once. The clicking stops when Home is
                // visible.
                foreach (var retry in UIManager.Instance.GetActivePopups().OfType<MessagePopup>().Where(p => !p.IsClosing))
                    ExecuteEvents.Execute(retry.OkButton.gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
                return UIManager.Instance.GetVisibleScreen() is HomeScreen;
            }, 60));
            Assert.Equal(GameState.Home, GameLogic.Instance.State);
        }
    }
}
