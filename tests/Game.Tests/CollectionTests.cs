/*
 * One scenario drives the host scene and server from two Hypercube wins to the shiny star placed
 * on the base. It checks the server's collections, inventory and base after the claim and the
 * placement. WinAndContinue builds a model, waits for the random-win popup and continues to Home.
 */
using System.Linq;
using Game.Base;
using Game.Data.Player.Inventory;
using Game.Facades;
using Game.Inputs;
using Game.Logic;
using Game.Logic.Gameplay.Constructor;
using Game.UI;
using Game.UI.Home;
using Garvotor.Game.UI.Popups.UnlockedCollectionPopup;
using Garvotor.UI;
using Xunit;

namespace Game.Tests
{
    // The seed's toys collection (cube, duck) completed by two Hypercube wins is announced on Home; its preview's Build Shiny plays the
    // shiny star, whose win claims the collection on the server, puts the star in the inventory and places it on the base's shiny spot.
    public class CollectionTests : HostTest
    {
        const string Popups = "UIManager/Canvas/PopupsContainer/";

        [Fact]
        public void ACompletedCollectionsShinyModelWonIsClaimedOnTheServerInTheInventoryAndPlacedOnTheShinySpot()
        {
            StartServer();
            StartScene();
            var player = AbstractFacade<PlayerFacade>.Instance;
            WinAndContinue(PlayHypercubeFromHome());
            // After the cube win, the next random challenge is the duck; the play button is tapped
            // only once the Hypercube is centred again.
            Assert.True(RunUntil(() => player.GetRandomChallenge()?.BlueprintId == "duck" && HypercubeCentred(), 10));
            Program.Run("tap UIManager/Canvas/MainContainer/HomeScreen/Carousel/PlayButton");
            Assert.True(RunUntil(() => GameLogic.Instance.GetGameStateGamePlay()?.Constructor?.IsPlaying == true, 30));
            WinAndContinue(GameLogic.Instance.GetGameStateGamePlay().Constructor);

            // The popup is tapped only after its spinner hides, once it has finished loading.
            Assert.True(RunUntil(() => UIManager.Instance.GetActivePopups().OfType<CompletedCollectionPopup>().Any(p => !p.SpinnerLoaderImage.activeSelf), 5));
            Program.Run("tap " + Popups + "CompletedCollectionPopup/ConfirmButton");
            Assert.True(RunUntil(() => UIManager.Instance.GetActivePopups().OfType<CollectionPreviewPopup>().Any(), 5));
            Program.Run("tap " + Popups + "CollectionPreviewPopup/HypercubeShinyButton");
            Assert.True(RunUntil(TappingDialogues(() => GameLogic.Instance.GetGameStateGamePlay()?.Constructor?.IsPlaying == true), 30));
            var constructor = GameLogic.Instance.GetGameStateGamePlay().Constructor;
            // The shiny button plays the collection's shiny model, the star.
            Assert.Equal("star", constructor.BluePrintDefinition.Id);
            BuildModel(constructor);

            Assert.True(RunUntil(() => UIManager.Instance.GetActivePopups().OfType<WinShinyPopup>().Any(), 30));
            // The collections read back from the server show the first one claimed.
            Assert.True(ServerState(player.GetUserId(), player.GetUserToken(), "collections")["collections"][0]["claimed"].AsBool);
            var models = ServerState(player.GetUserId(), player.GetUserToken())["inventory"]["models"].Childs;
            Assert.Contains(models, m => m["blueprintId"].Value == "star" && m["rarity"].Value == "SHINY");
            Assert.Equal(ModelRarity.SHINY, AbstractFacade<InventoryFacade>.Instance.GetItemByModelId("star").Rarity);

            Program.Run("tap " + Popups + "WinShinyPopup/BtnBackToMain");
            // Back to Main lands on the base, with the same readiness wait as the base tests and
            // then 0.1 s of frames before tapping.
            Assert.True(RunUntil(() => UIManager.Instance.GetVisibleScreen() is BaseBuildingScreen
                && UnityEngine.Object.FindObjectsOfType<BaseSpotController>().Length == 3 && !GameLogic.Instance.GetGameStateBaseBuilding().IsCollecting, 10));
            RunUntil(() => false, 0.1f);
            // The shiny spot is Spot3, built from SpotViewShiny; on the server it is spots[2].
            Program.Run("tap BaseBuildingMap/BaseBuildingMapController/Lot_1(Clone)/Lot_1View(Clone)/Patch1/Spots/Spot3/SpotViewShiny(Clone)");
            var spot = AbstractFacade<BaseFacade>.Instance.GetSpotController("spot3");
            Assert.True(RunUntil(() => AbstractFacade<BaseFacade>.Instance.GetSpot("spot3").IsProductive && !spot.IsPlacing, 10));
            var spots = ServerState(player.GetUserId(), player.GetUserToken())["base"]["lots"][0]["patches"][0]["spots"];
            Assert.Equal("star", spots[2]["model"]["blueprintId"].Value);
        }

        static void WinAndContinue(GameVoxelConstructor constructor)
        {
            BuildModel(constructor);
            Assert.True(RunUntil(() => UIManager.Instance.GetActivePopups().OfType<WinRandomPopup>().Any(), 30));
            Program.Run("tap " + Popups + "WinRandomPopup/ContinueButton");
            Assert.True(RunUntil(() => UIManager.Instance.GetVisibleScreen() is HomeScreen, 10));
        }
    }
}
