/*
 * Drives the base-building flow through the whole host scene and the local game server. Each test
 * starts both, sends taps by scene path through Program.Run and waits with RunUntil for a screen,
 * popup or state. It then checks the client facades and the player's stored state read back with
 * ServerState. The helpers chain the usual path: WinTheCubeAndGoToTheBase wins the Hypercube,
 * continues to Home and opens the base, PreviewTheCubeAndPlaceIt picks the cube in the inventory
 * and presses Place, and WaitForTheBase waits until the base takes taps.
 */
using System.Linq;
using Game.Base;
using Game.Facades;
using Game.Inputs;
using Game.Logic;
using Game.Logic.Gameplay.Constructor;
using Game.UI;
using Game.UI.Home;
using Game.UI.Popups.BasePopup;
using Garvotor.UI;
using Xunit;

namespace Game.Tests
{
    // Jobs 16, 17, 24, 25: Home's BaseButton opens the base (BaseBuildingMap scene, BaseBuildingScreen); its spots take won models
    // from the inventory and its patches are bought with gems, each through the server.
    public class BaseTests : HostTest
    {
        /// <summary>
        /// Scene path prefixes: each ends with a slash so a child name can be appended. CubeItem is
        /// the common-rarity cell of the Hypercube tab.
        /// </summary>
        const string Screen = "UIManager/Canvas/MainContainer/BaseBuildingScreen/";
        const string Lot1 = "BaseBuildingMap/BaseBuildingMapController/Lot_1(Clone)/Lot_1View(Clone)/";
        const string CubeItem = "UIManager/Canvas/PopupsContainer/InventoryPopup/Inventory/Tabs/hypercube(Clone)/Rarities/RarityTab(Clone)/Scroll/Content/InventoryItemcommon(Clone)";

        [Fact]
        public void AWonModelChosenFromAnIdleSpotIsPlacedOnTheSpotAndStartedOnTheServer()
        {
            WinTheCubeAndGoToTheBase();

            // The first tap on the idle spot opens the inventory; once Place is pressed, the
            // second tap on the same spot puts the cube there.
            Program.Run("tap " + Lot1 + "Patch1/Spots/Spot2/SpotView(Clone)");
            Assert.True(RunUntil(() => UIManager.Instance.GetActivePopups().OfType<InventoryPopup>().Any(), 5));
            PreviewTheCubeAndPlaceIt();
            Program.Run("tap " + Lot1 + "Patch1/Spots/Spot2/SpotView(Clone)");

            var spot = AbstractFacade<BaseFacade>.Instance.GetSpotController("spot2");
            Assert.True(RunUntil(() => AbstractFacade<BaseFacade>.Instance.GetSpot("spot2").IsProductive && !spot.IsPlacing, 10));
            Assert.Equal(BaseBuildingScreen.MainScreenMode.IDLE, UIManager.Instance.GetActiveScreen<BaseBuildingScreen>("BaseBuildingScreen").Mode);
            var player = AbstractFacade<PlayerFacade>.Instance;
            // spots[1] is the second spot of the first patch of the first lot, the one tapped as
            // Spot2.
            var spots = ServerState(player.GetUserId(), player.GetUserToken())["base"]["lots"][0]["patches"][0]["spots"];
            Assert.Equal("cube", spots[1]["model"]["blueprintId"].Value);
        }

        [Fact]
        public void APatchBoughtOnTheBaseSpendsItsGemsOnTheServerAndShowsItsSpots()
        {
            StartServer();
            StartScene();
            // Trace: the player starts with 20 gems. Buying Patch2 leaves 15, so it costs 5, and
            // the spot controllers go from 3 to 5.
            Assert.True(RunUntil(() => UIManager.Instance.GetVisibleScreen() is HomeScreen && HUDText("HcTxt") == "20", 60));
            Program.Run("tap UIManager/Canvas/MainContainer/HomeScreen/BaseButton");
            WaitForTheBase();
            Assert.Equal("20", HUDText("HcTxt"));

            // Tapping a locked patch opens its unlock tooltip, whose scene object is named
            // PopupToolTipUnlock.
            Program.Run("tap " + Lot1 + "Patch2");
            Assert.True(RunUntil(() => UIManager.Instance.GetActivePopups().OfType<UnlockPatchTooltip>().Any(), 5));
            Program.Run("tap UIManager/Canvas/PopupsContainer/PopupToolTipUnlock/BuyButton");

            Assert.True(RunUntil(() => HUDText("HcTxt") == "15" && UnityEngine.Object.FindObjectsOfType<BaseSpotController>().Length == 5, 5));
            var player = AbstractFacade<PlayerFacade>.Instance;
            var state = ServerState(player.GetUserId(), player.GetUserToken());
            Assert.Equal(15, state["vault"]["hc"].AsInt);
            Assert.Equal("Active", state["base"]["lots"][0]["patches"][1]["state"].Value);
        }

        [Fact]
        public void TheInventoryListsTheWonModelAndItsPreviewsPlaceReturnsToTheBaseToPlaceIt()
        {
            WinTheCubeAndGoToTheBase();

            Program.Run("tap " + Screen + "InventoryButton");
            Program.Run("tap UIManager/Canvas/PopupsContainer/InventoryPopup/Inventory/HypercubeButton");
            PreviewTheCubeAndPlaceIt();

            // Place, in the inventory opened by the screen's button, closes every popup. It leaves
            // the base in editing mode, in the placing state, waiting for a spot tap.
            Assert.Empty(UIManager.Instance.GetActivePopups());
            Assert.Equal(GameState.BaseBuilding, GameLogic.Instance.State);
            Assert.Equal(BaseBuildingScreen.MainScreenMode.EDITING, UIManager.Instance.GetActiveScreen<BaseBuildingScreen>("BaseBuildingScreen").Mode);
            Assert.Equal("placing", AbstractFacade<BaseFacade>.Instance.BaseBuildingState());
        }

        [Fact]
        public void RebuildFromAnOwnedModelsPreviewPlaysThatModelAgain()
        {
            WinTheCubeAndGoToTheBase();

            Program.Run("tap " + Screen + "InventoryButton");
            Program.Run("tap UIManager/Canvas/PopupsContainer/InventoryPopup/Inventory/HypercubeButton");
            Assert.True(RunUntil(() => UnityEngine.Object.FindObjectsOfType<InventoryItemView>().Any(v => v.ItemGameobjectsParent.activeSelf), 5));
            Program.Run("tap " + CubeItem);
            Assert.True(RunUntil(() => UIManager.Instance.GetActivePopups().OfType<InventoryModelPreviewPopup>().Any(), 5));
            Program.Run("tap UIManager/Canvas/PopupsContainer/InventoryModelPreviewPopup/BtnRebuild");

            // Rebuild leaves the base and starts the constructor again on the owned model's
            // blueprint.
            Assert.True(RunUntil(() => GameLogic.Instance.GetGameStateGamePlay()?.Constructor?.IsPlaying == true, 30));
            Assert.Equal("cube", GameLogic.Instance.GetGameStateGamePlay().Constructor.BluePrintDefinition.Id);
        }

        [Fact]
        public void TheBasesMapAndBaseButtonsMoveBetweenTheHubsAndTheBackKeyOnHomeAsksToQuit()
        {
            StartServer();
            StartScene();
            Assert.True(RunUntil(() => UIManager.Instance.GetVisibleScreen() is HomeScreen && HUDText("HcTxt") == "20", 60));
            Program.Run("tap UIManager/Canvas/MainContainer/HomeScreen/BaseButton");
            WaitForTheBase();

            Program.Run("tap " + Screen + "MapButton");
            // The map button changes the game state to Map and loads the map's two islands while
            // BaseBuildingScreen stays visible. The screen now shows its Base button instead of
            // its Map button.
            Assert.True(RunUntil(() => GameLogic.Instance.State == GameState.Map && UnityEngine.Object.FindObjectOfType<Game.Map.MapController>() != null
                && UIManager.Instance.GetVisibleScreen() is BaseBuildingScreen, 10));
            var hubs = UIManager.Instance.GetActiveScreen<BaseBuildingScreen>("BaseBuildingScreen").BaseBuildingView.ChangeMainSceneButton;
            Assert.Equal(new[] { false, true }, new[] { hubs.MapButton.gameObject.activeSelf, hubs.BaseButton.gameObject.activeSelf });
            Assert.Equal(2, UnityEngine.Object.FindObjectsOfType<Game.Map.IslandController>().Length);

            Program.Run("tap " + Screen + "BaseButton");
            WaitForTheBase();
            // Going back to the base unloads the map controller, and Home unloads the base map
            // controller.
            Assert.Null(UnityEngine.Object.FindObjectOfType<Game.Map.MapController>());
            Program.Run("tap " + Screen + "HomeButton");
            Assert.True(RunUntil(() => UIManager.Instance.GetVisibleScreen() is HomeScreen && UnityEngine.Object.FindObjectOfType<BaseBuildingMapController>() == null, 10));

            // On Home, Escape is answered with a confirmation popup.
            UnityStandIn.Engine.PressKey(UnityEngine.KeyCode.Escape);
            Assert.True(RunUntil(() => UIManager.Instance.GetActivePopups().OfType<ConfirmationPopup>().Any(), 5));
        }

        // The inventory's Hypercube tab lists the cube alone (the other cells of its row are blank); its preview's Place closes every popup.
        void PreviewTheCubeAndPlaceIt()
        {
            // Waiting for one shown item before counting keeps the Single check from running while
            // the tab is still filling.
            Assert.True(RunUntil(() => UnityEngine.Object.FindObjectsOfType<InventoryItemView>().Any(v => v.ItemGameobjectsParent.activeSelf), 5));
            Assert.Single(UnityEngine.Object.FindObjectsOfType<InventoryItemView>(), v => v.ItemGameobjectsParent.activeSelf);
            Program.Run("tap " + CubeItem);
            Assert.True(RunUntil(() => UIManager.Instance.GetActivePopups().OfType<InventoryModelPreviewPopup>().Any(), 5));
            Program.Run("tap UIManager/Canvas/PopupsContainer/InventoryModelPreviewPopup/BtnPlace");
            Assert.True(RunUntil(() => !UIManager.Instance.GetActivePopups().Any(), 5));
        }

        void WinTheCubeAndGoToTheBase()
        {
            StartServer();
            StartScene();
            var constructor = PlayHypercubeFromHome();
            BuildModel(constructor);
            Assert.True(RunUntil(() => UIManager.Instance.GetActivePopups().OfType<WinRandomPopup>().Any(), 30));
            Program.Run("tap UIManager/Canvas/PopupsContainer/WinRandomPopup/ContinueButton");
            Assert.True(RunUntil(() => UIManager.Instance.GetVisibleScreen() is HomeScreen, 10));
            // A condition that never holds just runs 0.1 s of frames, so Home has passed its first
            // frames before its BaseButton is tapped.
            RunUntil(() => false, 0.1f);
            Program.Run("tap UIManager/Canvas/MainContainer/HomeScreen/BaseButton");
            WaitForTheBase();
        }

        // The base is built and takes taps: its spots are created, its buttons listen from their first frame and spots wait out the collect cooldown.
        static void WaitForTheBase()
        {
            // Three spot controllers mean only the first patch is open, and the wait ends only
            // once the base has stopped collecting.
            Assert.True(RunUntil(() => UIManager.Instance.GetVisibleScreen() is BaseBuildingScreen
                && UnityEngine.Object.FindObjectsOfType<BaseSpotController>().Length == 3 && !GameLogic.Instance.GetGameStateBaseBuilding().IsCollecting, 10));
            // The same 0.1 s of frames lets the new screen's buttons start listening before the
            // caller taps.
            RunUntil(() => false, 0.1f);
        }
    }
}
