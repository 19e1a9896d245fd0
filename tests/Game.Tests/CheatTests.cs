/*
 * Boots the host scene to reach the cheat features. A shake opens the cheat panel, whose toggles
 * switch auto-complete and the auto tutorial, and a Z of touches opens the user-info cheat. A
 * properties file allowing presets brings up the presets popup at boot. The properties flag is
 * cleared before and after every test, so each boot reads the file again.
 */
using System.IO;
using System.Linq;
using Game.PlayerData;
using Game.Facades;
using Game.Logic;
using Game.UI;
using Game.UI.Home;
using Garvotor.UI;
using UnityEngine;
using UnityStandIn;
using Xunit;

namespace Game.Tests
{
    // Jobs 41 and 42: the cheat panel a shake opens, the player presets at boot and the auto tutorial.
    public class CheatTests : HostTest
    {
        /// <summary>
        /// Cheat button paths are this prefix, then the group name, a slash and the button's name.
        /// </summary>
        const string Cheats = "Managers/CheatUI/Cheats/CheatGroup ";

        public CheatTests()
        {
            LocalPropertiesOfThisProcess.Reload();
        }

        public override void Dispose()
        {
            base.Dispose();
            // The flag is cleared again after base.Dispose, so the next test's boot does not find
            // it left set by this one.
            LocalPropertiesOfThisProcess.Reload();
        }

        // The boot reads Data/local.properties once per process; the next boot reads it again, as a new process would.
        sealed class LocalPropertiesOfThisProcess : Game.Loading.LoadPropertiesLoadingTask
        {
            /// <summary>
            /// Deriving from the task reaches its static done flag; clearing it makes the next boot
            /// load the properties again.
            /// </summary>
            internal static void Reload() => done = false;
        }

        // The user-info cheat opens on a Z drawn by four taps in the screen's quarters; the same taps in another order do not open it.
        [Fact]
        public void AZOfFourTouchesOpensTheUserInfoCheatPopup()
        {
            StartServer();
            StartScene();
            Assert.True(RunUntil(() => UIManager.Instance.GetVisibleScreen() is HomeScreen, 60));
            // Sends each touch as an "x y" point and runs 0.2 s of frames after it, spacing the
            // touches like separate taps.
            void Touch(params string[] points)
            {
                foreach (var point in points)
                {
                    Program.Run("touch " + point);
                    RunUntil(() => false, 0.2f);
                }
            }

            // The first sequence does not follow the Z. The second visits left then right at one
            // height, then left then right at the other.
            Touch("810 1440", "810 480", "270 480", "810 1440");
            Assert.Empty(UIManager.Instance.GetActivePopups().OfType<Game.UI.Popups.UserInfoCheatPopup.UserInfoCheatPopup>());
            Touch("270 1440", "810 1440", "270 480", "810 480");
            Assert.Single(UIManager.Instance.GetActivePopups().OfType<Game.UI.Popups.UserInfoCheatPopup.UserInfoCheatPopup>());
        }

        [Fact]
        public void AShakeOpensThePanelAndItsAutoCompleteWinsTheHypercubeOnTheServer()
        {
            StartServer();
            StartScene();
            Assert.True(RunUntil(() => UIManager.Instance.GetVisibleScreen() is HomeScreen, 60));

            // The panel heeds a shake two seconds after its last change (the start).
            RunUntil(() => Time.fixedTime > 2, 3);
            Program.Run("shake");
            Assert.True(RunUntil(() => GameObject.Find(Cheats + "IslandMap/AutoComplete Off") != null, 5));
            Program.Run($"tap {Cheats}IslandMap/AutoComplete Off");
            // A switched toggle then shows under the other name, On instead of Off.
            Assert.True(RunUntil(() => GameObject.Find(Cheats + "IslandMap/AutoComplete On") != null, 1));
            Program.Run($"tap {Cheats}IslandMap/CloseUI");
            TapPlayOnTheHypercube();

            var player = AbstractFacade<PlayerFacade>.Instance;
            // With auto-complete on, the stage ends without building. XP above zero marks the win
            // as processed, after which the server holds one random win and the cube.
            Assert.True(RunUntil(() => player.GetUserXp() > 0, 10));
            var state = ServerState(player.GetUserId(), player.GetUserToken());
            Assert.Equal(1, state["stats"]["wonRandom"].AsInt);
            Assert.Equal("cube", state["inventory"]["models"][0]["blueprintId"].Value);
            Assert.Equal(GameState.Home, GameLogic.Instance.State);
        }

        [Fact]
        public void APresetChosenAtBootGivesThePlayerThePresetsIslands()
        {
            // Writes the properties file before boot, so this boot allows cheats and the presets
            // popup.
            File.WriteAllText(Path.Combine(Engine.ResourcesPath, "Data", "local.properties.txt"), "profile=local\nallowCheats=true\nallowPlayerPresets=true\n");
            StartServer();
            StartScene();
            Assert.True(RunUntil(() => UIManager.Instance.GetActivePopups().OfType<PlayerPresetsPopup>().Any(), 30));

            // Picks option 2 of the PresetId field. That preset is read back as the completed
            // volcano-stage3, level 3 and the second island completed on the server.
            Program.Run("choose UIManager/Canvas/PopupsContainer/PlayerPresetsPopup/PresetId 2");
            Program.Run("tap UIManager/Canvas/PopupsContainer/PlayerPresetsPopup/PresetsButton");
            Assert.True(RunUntil(() => UIManager.Instance.GetVisibleScreen() is HomeScreen, 60));

            var player = AbstractFacade<PlayerFacade>.Instance;
            Assert.Equal(StageState.Completed, AbstractFacade<MapFacade>.Instance.GetStage("volcano-stage3").State);
            Assert.Equal(3, player.GetUserLevel());
            Assert.Equal("Completed", ServerState(player.GetUserId(), player.GetUserToken())["world"]["islands"][1]["state"].Value);
        }

        [Fact]
        public void TheAutoTutorialSwitchedOnInTheFirstModelPlaysTheTutorialToTheProfile()
        {
            StartServer("tutorial=on");
            StartScene();
            // Time.fixedTime above 2 s is the panel's delay before it heeds a shake, as in the
            // shake test.
            Assert.True(RunUntil(() => GameLogic.Instance.State == GameState.GamePlay
                && UIManager.Instance.GetActivePopups().OfType<DialoguePopup>().Any() && Time.fixedTime > 2, 60));

            Program.Run("shake");
            Assert.True(RunUntil(() => GameObject.Find(Cheats + "Constructor/AutoTutorial Off") != null, 5));
            Program.Run($"tap {Cheats}Constructor/AutoTutorial Off");
            Program.Run($"tap {Cheats}Constructor/CloseUI");
            // Taps the dialogue until none is showing, after which the auto tutorial takes over.
            Assert.True(RunUntil(() =>
            {
                if (!UIManager.Instance.GetActivePopups().OfType<DialoguePopup>().Any()) return true;
                Program.Run("tap UIManager/Canvas/PopupsContainer/DialoguePopup");
                return false;
            }, 30));

            var player = AbstractFacade<PlayerFacade>.Instance;
            Assert.True(RunUntil(() => player.HasCompletedTutorial() && UIManager.Instance.GetVisibleScreen() is HomeScreen
                && UIManager.Instance.GetActivePopups().Count == 0, 180));
            var state = ServerState(player.GetUserId(), player.GetUserToken());
            Assert.Equal("AutoTest", state["profile"]["name"].Value);
            Assert.Equal("Completed", state["world"]["islands"][0]["stages"][1]["state"].Value);
        }
    }
}
