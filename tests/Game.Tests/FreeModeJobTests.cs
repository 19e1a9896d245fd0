/*
 * Runs end to end against a host and a server. Each test starts both, drives the UI with
 * Program.Run "tap" and "type" commands on scene paths, waits with RunUntil, and reads what was
 * stored through ServerState. The helpers follow a player's route: OpenThePersonalTab walks from
 * Home through the base and its inventory to the personal tab. AddThreeCubesAndSave and
 * EditAddingACube build and save in the free-mode editor, and EditorShows is the wait condition
 * for a live editor with a given voxel count. SaveModels stores models through the game's own
 * command, and StartSceneAgain then makes the inventory load them from the server.
 */
using System.Linq;
using Game.Base;
using Game.PlayerData;
using Game.Facades;
using Game.GameData;
using Game.Inputs;
using Game.Logic;
using Game.Logic.Gameplay.Constructor;
using Game.UI;
using Game.UI.FreeMode;
using Game.UI.Home;
using Game.Utils;
using Garvotor.UI;
using SimpleJSON;
using Xunit;

namespace Game.Tests
{
    // Jobs 20 to 23: the inventory's personal tab opens free mode, whose model is saved on the server under a name and listed there;
    // its pages load as the list needs them, its preview renames and deletes, and a won model's video brings its coins.
    public class FreeModeJobTests : HostTest
    {
        /// <summary>
        /// Every tap path is built from these prefixes, so renaming or re-parenting one of these
        /// scene objects breaks all the taps that go through it.
        /// </summary>
        const string P = "UIManager/Canvas/PopupsContainer/";
        const string Tab = P + "InventoryPopup/Inventory/Tabs/personal(Clone)/";
        const string Editor = "UIManager/Canvas/MainContainer/FreeModeScreen/";
        /// <summary>
        /// As the tests use it, nodes under FloorVoxelsContainer place a cube on the empty floor,
        /// and nodes under VoxelsContainer place one beside a voxel already placed.
        /// </summary>
        const string Voxels = "EmptyLevel(Clone)/PlataforAnim/VoxelsRotationContainer/";
        const string Preview = P + "InventoryPersonalModelPreviewPopup/";

        [Fact]
        public void AModelBuiltInFreeModeWithinTheRulesIsSavedUnderItsNameAndListedInThePersonalTab()
        {
            StartServer();
            StartScene();
            OpenThePersonalTab();
            Program.Run("tap " + Tab + "FreeModeButton");
            // Zero voxels means a fresh editor whose constructor already takes taps.
            Assert.True(RunUntil(() => EditorShows(0), 30));

            // One floor cube in the first colour, which is too few to save.
            Program.Run("tap " + Voxels + "FloorVoxelsContainer/FloorVoxel(Clone)/Spheres/VoxelNode(Clone)");
            Program.Run("tap " + Editor + "SaveButton");
            // Thanks to the null-conditional, a missing popup fails as a mismatch against null
            // instead of throwing.
            Assert.Equal("Use at least 4 cubes.", UnityEngine.GameObject.Find("UIManager/Canvas/FrontContainer/MessagePopup/Message")?.GetComponent<TMPro.TextMeshProUGUI>().text);
            Program.Run("tap UIManager/Canvas/FrontContainer/MessagePopup/OkButton");

            // Three more cubes make four, the least that the message above allows.
            AddThreeCubesAndSave("Tower");

            // A second model in the same session: the editor takes taps again after the first save.
            OpenThePersonalTab();
            Program.Run("tap " + Tab + "FreeModeButton");
            Assert.True(RunUntil(() => EditorShows(0), 30));
            Program.Run("tap " + Voxels + "FloorVoxelsContainer/FloorVoxel(Clone)/Spheres/VoxelNode(Clone)");
            AddThreeCubesAndSave("Castle");

            var player = AbstractFacade<PlayerFacade>.Instance;
            // The inventory lists only blueprint ids, so each blueprint is fetched on its own for
            // its name and its content.
            var saved = ServerState(player.GetUserId(), player.GetUserToken(), "inventory/personal")["models"].Childs
                .Select(m => ServerState(player.GetUserId(), player.GetUserToken(), "blueprint/" + m["blueprintId"].Value)).ToList();
            // Sorting descending puts Tower before Castle, whatever order the server lists them
            // in.
            Assert.Equal(new[] { "Tower", "Castle" }, saved.Select(b => b["displayName"].Value).OrderByDescending(n => n));
            // Both models have four voxels (the floor cube plus three) in two colours (the first
            // colour and the second).
            Assert.All(saved, b => Assert.Equal(new[] { 4, 2 }, new[] { b["voxels"].Count, b["palette"].Count }));

            OpenThePersonalTab();
            // Waits until a list item shows its model before tapping it.
            Assert.True(RunUntil(() => UnityEngine.Object.FindObjectsOfType<InventoryItemView>().Any(v => v.ItemGameobjectsParent.activeSelf), 5));
            // The tapped item is expected to open Castle, the later of the two saves.
            Program.Run("tap " + Tab + "Scroll/Content/InventoryItempersonal(Clone)/Item");
            Assert.True(RunUntil(() => UIManager.Instance.GetActivePopups().OfType<InventoryPersonalModelPreviewPopup>().Any(), 5));
            Assert.Equal("Castle", UnityEngine.GameObject.Find(Preview + "Name").GetComponent<TMPro.TextMeshProUGUI>().text);

            // Its edit in the same session starts from the model the save cached: a cube more is a new version.
            EditAddingACube();
            Program.Run("tap " + P + "SaveModelPopup/SaveButton");
            Assert.True(RunUntil(() => UIManager.Instance.GetVisibleScreen() is HomeScreen, 30));
            // Castle is looked up by its blueprint id, so the edit kept that id while raising its
            // version.
            var edited = ServerState(player.GetUserId(), player.GetUserToken(), "blueprint/" + saved.Single(b => b["displayName"].Value == "Castle")["id"].Value);
            // Version 2, five voxels and still two colours, so the added cube used a colour
            // already in the palette.
            Assert.Equal(new[] { 2, 5, 2 }, new[] { edited["version"].AsInt, edited["voxels"].Count, edited["palette"].Count });
        }

        [Fact]
        public void ThePersonalTabLoadsItsNextPageAndItsPreviewRenamesAndDeletesOnTheServer()
        {
            StartServer();
            StartScene();
            Assert.True(RunUntil(() => UIManager.Instance.GetVisibleScreen() is HomeScreen, 60));
            // 21 models, one more than the 20 the tab shows as its first page.
            SaveModels(21);

            // A new start, so the inventory is loaded from the server's 21 models.
            StartSceneAgain();
            OpenThePersonalTab();
            var inventory = AbstractFacade<InventoryFacade>.Instance;
            Assert.Equal(20, inventory.GetOrderedPersonalInventoryItemList().Count);
            Program.Run("tap " + Tab + "LoadModelsButton");
            // The second page brings in the 21st model and marks the list's last page.
            Assert.True(RunUntil(() => inventory.GetOrderedPersonalInventoryItemList().Count == 21 && inventory.IsLastPage(), 10));

            var player = AbstractFacade<PlayerFacade>.Instance;
            Program.Run("tap " + Tab + "Scroll/Content/InventoryItempersonal(Clone)/Item");
            Assert.True(RunUntil(() => UIManager.Instance.GetActivePopups().OfType<InventoryPersonalModelPreviewPopup>().Any(), 5));
            Program.Run("tap " + Preview + "BtnRename");
            Assert.True(RunUntil(() => UIManager.Instance.GetActivePopups().OfType<RenameModelPopup>().Any(), 5));
            Program.Run("type " + P + "RenameModelPopup/NameInput Castle");
            Program.Run("tap " + P + "RenameModelPopup/Rename");
            Assert.True(RunUntil(() => UnityEngine.GameObject.Find(Preview + "Name")?.GetComponent<TMPro.TextMeshProUGUI>().text == "Castle", 10));
            // The renamed model is the only entry at blueprint version 2, so the rename was stored
            // as a new version of that model.
            var renamed = Assert.Single(ServerState(player.GetUserId(), player.GetUserToken(), "inventory/personal")["models"].Childs, m => m["blueprintVersion"].AsInt == 2);
            Assert.Equal("Castle", ServerState(player.GetUserId(), player.GetUserToken(), "blueprint/" + renamed["blueprintId"].Value)["displayName"].Value);

            Program.Run("tap " + Preview + "BtnRemove");
            Assert.True(RunUntil(() => UIManager.Instance.GetActivePopups().OfType<ConfirmationPopup>().Any(), 5));
            Program.Run("tap UIManager/Canvas/FrontContainer/ConfirmationPopup/OkButton");
            Assert.True(RunUntil(() => inventory.GetOrderedPersonalInventoryItemList().Count == 20, 10));
            Assert.True(RunUntil(() => ServerState(player.GetUserId(), player.GetUserToken(), "inventory/personal")["models"].Count == 20, 10));
            // After removal the blueprint itself answers not_found, not just its inventory entry.
            Assert.Equal("not_found", ServerState(player.GetUserId(), player.GetUserToken(), "blueprint/" + renamed["blueprintId"].Value)["error"].Value);
        }

        [Fact]
        public void EditSavesANewVersionOfAPersonalModelAndDuplicateSavesACopy()
        {
            StartServer();
            StartScene();
            Assert.True(RunUntil(() => UIManager.Instance.GetVisibleScreen() is HomeScreen, 60));
            SaveModels(1);
            StartSceneAgain();
            var player = AbstractFacade<PlayerFacade>.Instance;
            // The single saved model's blueprint id, used below to tell the edited original apart
            // from the copy.
            var id = Assert.Single(ServerState(player.GetUserId(), player.GetUserToken(), "inventory/personal")["models"].Childs)["blueprintId"].Value;

            OpenThePersonalTab();
            Program.Run("tap " + Tab + "Scroll/Content/InventoryItempersonal(Clone)/Item");
            Assert.True(RunUntil(() => UIManager.Instance.GetActivePopups().OfType<InventoryPersonalModelPreviewPopup>().Any(), 5));
            EditAddingACube();
            // The save popup of an edit shows the model's current name, which is Block from
            // SaveModels.
            Assert.Equal("Block", UnityEngine.GameObject.Find(P + "SaveModelPopup/EditingModelName/Name").GetComponent<TMPro.TextMeshProUGUI>().text);
            Program.Run("tap " + P + "SaveModelPopup/SaveButton");
            Assert.True(RunUntil(() => UIManager.Instance.GetVisibleScreen() is HomeScreen, 30));
            var edited = ServerState(player.GetUserId(), player.GetUserToken(), "blueprint/" + id);
            // Same id, with version 2 and five voxels: editing updates the model in place.
            Assert.Equal(new[] { 2, 5 }, new[] { edited["version"].AsInt, edited["voxels"].Count });

            OpenThePersonalTab();
            Program.Run("tap " + Tab + "Scroll/Content/InventoryItempersonal(Clone)/Item");
            Assert.True(RunUntil(() => UIManager.Instance.GetActivePopups().OfType<InventoryPersonalModelPreviewPopup>().Any(), 5));
            Program.Run("tap " + Preview + "BtnDuplicate");
            // The duplicate opens the editor holding all five voxels of the edited model.
            Assert.True(RunUntil(() => EditorShows(5), 30));
            // Moved a cell along x, the model keeps its five cubes once the move's frames have passed.
            GameLogic.Instance.GetGameStateFreeMode().Constructor.MoveModel(UnityEngine.Vector3.right);
            // With a condition that is never true, RunUntil just lets 3 seconds of frames pass;
            // its false result is ignored.
            RunUntil(() => false, 3);
            Assert.True(EditorShows(5));
            Program.Run("tap " + Editor + "SaveButton");
            Program.Run("tap " + Editor + "SaveButton");
            Assert.True(RunUntil(() => UIManager.Instance.GetActivePopups().OfType<SaveModelPopup>().Any(), 5));
            Program.Run("type " + P + "SaveModelPopup/ModelName/NameInput Copy");
            Program.Run("tap " + P + "SaveModelPopup/SaveButton");
            Assert.True(RunUntil(() => UIManager.Instance.GetVisibleScreen() is HomeScreen, 30));
            // The copy is the one entry whose blueprint id differs from the original's.
            var copy = Assert.Single(ServerState(player.GetUserId(), player.GetUserToken(), "inventory/personal")["models"].Childs, m => m["blueprintId"].Value != id);
            var blueprint = ServerState(player.GetUserId(), player.GetUserToken(), "blueprint/" + copy["blueprintId"].Value);
            Assert.Equal(new[] { "Copy", "5" }, new[] { blueprint["displayName"].Value, blueprint["voxels"].Count.ToString() });
            // The local list also holds both the original and the copy.
            Assert.Equal(2, AbstractFacade<InventoryFacade>.Instance.GetOrderedPersonalInventoryItemList().Count);
        }

        [Fact]
        public void AWonHypercubesVideoAddsTheCoinsItShowsToTheWallet()
        {
            StartServer();
            StartScene();
            Assert.True(RunUntil(() => UIManager.Instance.GetVisibleScreen() is HomeScreen, 60));
            var done = false;
            // Creates the player's profile through the game's command and waits for its callback
            // before playing.
            GameInstances.commandsManager.CreateProfile("Tester", UserGender.FEMALE, 20, UserAvatar.AVATAR_B, null, () => done = true, null);
            Assert.True(RunUntil(() => done, 30));

            var constructor = PlayHypercubeFromHome();
            BuildModel(constructor);
            WinRandomPopup win = null;
            Assert.True(RunUntil(() => (win = UIManager.Instance.GetActivePopups().OfType<WinRandomPopup>().FirstOrDefault()) != null, 30));
            Assert.True(win.ShowVideoButton.ShowBtn.gameObject.activeSelf);
            // The video button offers 30 coins; the test then checks that the wallet gains exactly
            // that much.
            Assert.Equal("+30", win.ShowVideoButton.RewardText.text);
            var wallet = AbstractFacade<WalletFacade>.Instance;
            var coins = wallet.GetSoftCurrency();

            Program.Run("tap " + P + "WinRandomPopup/Video");
            // Waits on the local wallet first; the server's vault field is then compared with the
            // same total.
            Assert.True(RunUntil(() => wallet.GetSoftCurrency() == coins + 30, 10));
            Assert.False(win.ShowVideoButton.ShowBtn.gameObject.activeSelf);
            var player = AbstractFacade<PlayerFacade>.Instance;
            // vault.sc on the server holds the same total, so the reward was stored there as well.
            Assert.Equal(coins + 30, ServerState(player.GetUserId(), player.GetUserToken())["vault"]["sc"].AsInt);
        }

        // The preview's edit of a four-cube model: a cube more, then its save popup.
        static void EditAddingACube()
        {
            Program.Run("tap " + Preview + "BtnEdit");
            // Four voxels: the edited model is a four-cube one, such as SaveModels' Block or the
            // first test's Castle.
            Assert.True(RunUntil(() => EditorShows(4), 30));
            // Tapping a node of a placed voxel adds a fifth cube beside it.
            Program.Run("tap " + Voxels + "VoxelsContainer/Voxel(Clone)/Spheres/VoxelNode(Clone)");
            Program.Run("tap " + Editor + "SaveButton");
            Assert.True(RunUntil(() => UIManager.Instance.GetActivePopups().OfType<SaveModelPopup>().Any(), 5));
        }

        // Three cubes in the second colour beside the first, then the save under that name, back Home.
        static void AddThreeCubesAndSave(string name)
        {
            Program.Run("tap " + Editor + "Colors/Items/ListColorItem(Clone)#2");
            // Each tap on a placed voxel's node adds one cube, so three taps give three new cubes.
            for (var i = 0; i < 3; i++) Program.Run("tap " + Voxels + "VoxelsContainer/Voxel(Clone)/Spheres/VoxelNode(Clone)");
            Program.Run("tap " + Editor + "SaveButton");
            Program.Run("tap " + Editor + "SaveButton");
            Assert.True(RunUntil(() => UIManager.Instance.GetActivePopups().OfType<SaveModelPopup>().Any(), 5));
            Program.Run("type " + P + "SaveModelPopup/ModelName/NameInput " + name);
            Program.Run("tap " + P + "SaveModelPopup/SaveButton");
            // The save ends on Home, which is where OpenThePersonalTab starts from.
            Assert.True(RunUntil(() => UIManager.Instance.GetVisibleScreen() is HomeScreen, 30));
        }

        // The editor takes taps (its constructor is this visit's, the last one's is destroyed) and shows that many voxels.
        static bool EditorShows(int voxels)
        {
            // Null when the game is not in free mode, which the next line treats as not ready.
            var constructor = GameLogic.Instance.GetGameStateFreeMode()?.Constructor;
            // The count must match exactly, so a wait for 5 is not satisfied while 4 voxels show.
            return constructor != null && constructor.IsPlaying && constructor.CurrentVisibleVoxelDefinitions.Count == voxels;
        }

        // Models saved with the game's own command (a two-coloured wall of four cubes), for the next start to find on the server.
        static void SaveModels(int count)
        {
            var saved = 0;
            // Block is 2 by 1 by 2, with four voxels alternating palette indexes 0 and 1.
            var model = new BlueprintDefinition(JSON.Parse("{\"displayName\":\"Block\",\"size\":{\"x\":2,\"y\":1,\"z\":2},\"palette\":[\"#E74C3C\",\"#3498DB\"],"
                + "\"voxels\":[{\"position\":\"0|0|0\",\"color\":0},{\"position\":\"1|0|0\",\"color\":1},{\"position\":\"0|0|1\",\"color\":1},{\"position\":\"1|0|1\",\"color\":0}]}"));
            // The same definition is saved count times, each save becoming its own model; the
            // callback only counts the answers.
            for (var i = 0; i < count; i++) GameInstances.commandsManager.SaveNewUserModel(model, _ => saved++);
            Assert.True(RunUntil(() => saved == count, 30));
        }

        // Home's BaseButton, then the base's inventory and its personal tab, as a player gets there.
        static void OpenThePersonalTab()
        {
            Assert.True(RunUntil(() => UIManager.Instance.GetVisibleScreen() is HomeScreen, 60));
            // Runs 0.1 s of frames before the tap, ignoring the result.
            RunUntil(() => false, 0.1f);
            Program.Run("tap UIManager/Canvas/MainContainer/HomeScreen/BaseButton");
            // Waits for the base screen with its three spots and no collection running before the
            // inventory button is tapped.
            Assert.True(RunUntil(() => UIManager.Instance.GetVisibleScreen() is BaseBuildingScreen
                && UnityEngine.Object.FindObjectsOfType<BaseSpotController>().Length == 3 && !GameLogic.Instance.GetGameStateBaseBuilding().IsCollecting, 10));
            RunUntil(() => false, 0.1f);
            Program.Run("tap UIManager/Canvas/MainContainer/BaseBuildingScreen/InventoryButton");
            Assert.True(RunUntil(() => UIManager.Instance.GetActivePopups().OfType<InventoryPopup>().Any(), 5));
            Program.Run("tap " + P + "InventoryPopup/Inventory/PersonalButton");
            // Until the tab container exists, the null-conditional makes the comparison false and
            // the wait goes on.
            Assert.True(RunUntil(() => UnityEngine.Object.FindObjectOfType<InventoryTabModesContainer>()?.ActualTabMode == InventoryTabModesContainer.TabMode.PERSONAL, 5));
        }
    }
}
