using System.Linq;
using Game.Facades;
using Game.Logic;
using Game.PowerUp.Presentation;
using Game.UI.Home;
using Game.UI.Popups.Gameplay;
using Garvotor.UI;
using Garvotor.Utils;
using SimpleJSON;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // In a Hypercube game the power-up button is used (its popup's clip consumes it) and counted down on the server; once none is left, its tooltip, closed by the back key with the game playing on, buys five with gems.
    public class PowerUpTests : HostTest
    {
        /// <summary>
        /// "tap" reaches the spawned button by this hierarchy path.
        /// </summary>
        const string Button = "UIManager/Canvas/MainContainer/GameplayScreen/PowerUps/PowerUpButton(Clone)";

        [Fact]
        public void APowerUpUsedInAHypercubeIsCountedDownOnTheServerAndWhenNoneIsLeftItsTooltipBuysFiveWithGems()
        {
            StartServer();
            StartScene();
            PlayHypercubeFromHome();

            var player = AbstractFacade<PlayerFacade>.Instance;
            JSONNode ServerPowerUp() => ServerState(player.GetUserId(), player.GetUserToken(), "powerups")["powerUps"].Childs.First(p => p["id"].Value == "Colorless");
            var quantity = Object.FindObjectsOfType<PowerUpButton>().Single(b => b.ComponentId == "powerUp_Colorless").QuantityText;
            Assert.Equal("1", quantity.text);
            Assert.Equal(1, ServerPowerUp()["quantity"].AsInt);

            Program.Run("tap " + Button);
            // The count must reach 0 both on the button and on the server.
            Assert.True(RunUntil(() => quantity.text == "0" && ServerPowerUp()["quantity"].AsInt == 0, 5));

            // With a predicate that never holds, this just runs frames for the cooldown the server
            // reports, so the next tap comes after it.
            RunUntil(() => false, ServerPowerUp()["cooldown"].AsInt);
            Program.Run("tap " + Button);
            Assert.True(RunUntil(() => UIManager.Instance.GetActivePopups().OfType<BuyPowerUpTooltip>().Any(), 5));
            // The back key closes the tooltip and the game, stopped while it is open, plays on.
            Program.Run("back");
            Assert.True(RunUntil(() => GameLogic.Instance.GetGameStateGamePlay().Constructor.IsPlaying, 5));
            Program.Run("tap " + Button);
            Assert.True(RunUntil(() => UIManager.Instance.GetActivePopups().OfType<BuyPowerUpTooltip>().Any(), 5));
            Program.Run("tap UIManager/Canvas/PopupsContainer/ToolTipPowerUp/Container/BuyButton");
            // Five are bought with gems, and the hard currency ends at 5 both locally and on the
            // server.
            Assert.True(RunUntil(() => quantity.text == "5" && ServerPowerUp()["quantity"].AsInt == 5, 5));
            Assert.Equal(5, AbstractFacade<WalletFacade>.Instance.GetHardCurrency());
            Assert.Equal(5, ServerState(player.GetUserId(), player.GetUserToken())["vault"]["hc"].AsInt);
        }
    }
}
