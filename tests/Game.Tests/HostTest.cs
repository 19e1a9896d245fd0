using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Threading;
using Game.Facades;
using Game.Logic;
using Game.Logic.Gameplay.Constructor;
using Game.UI.Home;
using Game.UI;
using Garvotor.UI;
using Garvotor.Utils;
using SimpleJSON;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandIn;
using Xunit;

namespace Game.Tests
{
    // Base of the tests that run the game from the example host's scene against the server stand-in (stubs/GameServer) started on a free port.
    public abstract class HostTest : EngineTest
    {
        // The game reads its settings once per process (LoadSettingsLoadingTask), so every boot here uses one port.
        static readonly int port = TestServer.FreePort();
        Process server;

        protected HostTest()
        {
            // The resources are copied into the persistent folder so that settings-local.txt can
            // be written beside them.
            var resources = Path.Combine(Engine.PersistentDataPath, "Resources");
            CopyDirectory(Path.Combine(AppContext.BaseDirectory, "Resources"), resources);
            // Both the api and platform URLs point at the local server on the shared port.
            File.WriteAllText(Path.Combine(resources, "Data", "settings-local.txt"),
                $"api.url=http://127.0.0.1:{port}/api\nplatform.url=http://127.0.0.1:{port}/platform\n");
            Engine.ResourcesPath = resources;
            // Process-wide player data, time and cached services are reset so that one test's
            // state does not carry into the next test's boot.
            AbstractFacade<PlayerFacade>.Instance.ClearAll();
            Game.Utils.TimeHelper.Reset();
            Game.Utils.GameInstances.dailyRewardBoards.Put(null);
            Game.Utils.GameInstances.hypercubeService = null;
        }

        public override void Dispose()
        {
            base.Dispose();
            ProcessWideTaskTriggers.Clear();
            StopServer();
        }

        protected void StopServer()
        {
            // Kill only a process still running, and wait for it to end. Every test's server binds
            // the same static port.
            if (server != null && !server.HasExited)
            {
                server.Kill();
                server.WaitForExit();
            }
            // Dispose even a process that has already exited. Clearing the field makes a second
            // StopServer call do nothing.
            server?.Dispose();
            server = null;
        }

        // The boot installs the game's GameTaskTriggersService and its triggers process-wide; the next test starts from none, and its boot
        // reads the task scripts and triggers again, as a new process would.
        sealed class ProcessWideTaskTriggers : Garvotor.TaskTriggers.TaskTriggersService
        {
            /// <summary>
            /// Derives from the service only to reach its static instance and triggers.
            /// </summary>
            internal static void Clear()
            {
                instance = null;
                triggers.Clear();
                // The loaded flag is cleared too. Otherwise the next boot would skip reading the
                // task scripts and install no triggers.
                TaskScriptsOfThisProcess.Reload();
            }
        }

        sealed class TaskScriptsOfThisProcess : Game.Loading.LoadLocksAndTasksLoadingTask
        {
            /// <summary>
            /// Derives from the loading task only to reset its static done flag.
            /// </summary>
            internal static void Reload() => done = false;
        }

        // The example host's start scene; a new guest's first boot waits on the terms popup (ShowGDPRPopupSubTask), accepted here.
        protected static void StartScene()
        {
            Program.StartScene();
            // Once the terms are accepted, later boots show no popup, so waiting for one would
            // fail.
            if (GDPRPopUp.Accepted) return;
            Assert.True(RunUntil(() => UnityEngine.Object.FindObjectOfType<GDPRPopUp>() != null, 10));
            // No wait after the tap; the caller's next RunUntil drives the engine.
            Program.Run("tap GDPRPopUp(Clone)/AcceptButton");
        }

        // The host started again on the same persistent folder, as a second process: a fresh world, the player's credentials read back from its storage.
        protected static void StartSceneAgain()
        {
            // The server keeps running; only the game's in-process state starts over.
            Engine.Reset();
            ProcessWideTaskTriggers.Clear();
            Game.PlayerData.Player.Instance.Restart();
            Game.Utils.TimeHelper.Reset();
            Game.Utils.GameInstances.dailyRewardBoards.Put(null);
            Program.StartScene();
        }

        protected static bool RunUntil(Func<bool> condition, float seconds)
        {
            return Engine.RunUntil(() =>
            {
                // Each pass first advances gestures queued by Program.Run. The short sleep yields
                // the thread between passes.
                Program.GestureStep();
                Thread.Sleep(2);
                return condition();
            }, seconds);
        }

        // From Home to a Hypercube game as a player gets there: once the carousel has settled, a swipe brings its card to the centre, then Play.
        protected static GameVoxelConstructor PlayHypercubeFromHome()
        {
            TapPlayOnTheHypercube();
            // Up to 30 s, since starting the game waits on the server.
            Assert.True(RunUntil(() => GameLogic.Instance.GetGameStateGamePlay()?.Constructor?.IsPlaying == true, 30));
            return GameLogic.Instance.GetGameStateGamePlay().Constructor;
        }

        protected static void TapPlayOnTheHypercube()
        {
            Assert.True(RunUntil(() => UIManager.Instance.GetVisibleScreen() is HomeScreen
                && UnityEngine.Object.FindObjectsOfType<CarouselItemView>().Any(i => i.Identifier.Id == "hypercube"), 60));
            var center = UnityEngine.Object.FindObjectOfType<HomeScreen>().Carousel.CenterAnchor;
            // Wait until some card sits on the centre anchor, which means the carousel has stopped
            // moving before the drag.
            Assert.True(RunUntil(() => UnityEngine.Object.FindObjectsOfType<CarouselItemView>().Any(i => Mathf.Abs(i.transform.position.x - center.position.x) < 0.01f), 5));
            // A 600-unit drag to the left. The next step requires this one swipe to centre the
            // Hypercube card.
            Program.Run("drag UIManager/Canvas/MainContainer/HomeScreen/Carousel/Scroll -600 0");
            Assert.True(RunUntil(HypercubeCentred, 5));
            Program.Run("tap UIManager/Canvas/MainContainer/HomeScreen/Carousel/PlayButton");
        }

        protected static bool HypercubeCentred() => CardCentred("hypercube");

        // Home's carousel has settled with that card (an island's id, or "hypercube") in its centre.
        protected static bool CardCentred(string id)
        {
            var home = UnityEngine.Object.FindObjectOfType<HomeScreen>();
            var card = UnityEngine.Object.FindObjectsOfType<CarouselItemView>().FirstOrDefault(i => i.Identifier.Id == id);
            // False while Home or the card is missing; "centred" means within 0.01 units of the
            // anchor.
            return home != null && card != null && Mathf.Abs(card.transform.position.x - home.Carousel.CenterAnchor.position.x) < 0.01f;
        }

        // A player's taps on the voxel nodes that face the model's next voxels, until it is built; answers the model's positions.
        protected static List<Vector3> BuildModel(GameVoxelConstructor constructor)
        {
            // One tap is made per model voxel, so the loop runs exactly once per voxel.
            var model = constructor.BluePrintDefinition.VoxelsDef.Select(v => v.Position).ToList();
            foreach (var _ in model)
            {
                var node = constructor.GetComponentsInChildren<VoxelNodeController>()
                    .First(n => n.Visible && n.isActiveAndEnabled && model.Contains(n.NeighborDefinition.Position));
                // The input manager is driven directly because several nodes share the same scene
                // path.
                Game.Inputs.InputManager.Instance.MouseDown(node);
                Game.Inputs.InputManager.Instance.MouseUp(node);
                // Lets the placement settle before the next node is looked up.
                RunUntil(() => true, 0.1f);
            }
            return model;
        }

        protected const string FloorNode = "EmptyLevel(Clone)/PlataforAnim/VoxelsContainer/FloorVoxel(Clone)/Spheres/VoxelNode(Clone)";
        const string InnerNode = "EmptyLevel(Clone)/PlataforAnim/VoxelsContainer/InnerVoxelsContainer/Voxel(Clone)/Spheres/VoxelNode(Clone)";

        // The model built as the README types it: voxel nodes on the floor, then on the voxels placed (the next colour comes by itself).
        protected static void TapVoxelNodes(int floorTaps, int innerTaps)
        {
            // All floor taps come before any inner-voxel taps.
            foreach (var node in Enumerable.Repeat(FloorNode, floorTaps).Concat(Enumerable.Repeat(InnerNode, innerTaps)))
            {
                Program.Run("tap " + node);
                RunUntil(() => false, 0.3f);
            }
        }

        // A dialogue's lines tapped through until it closes; the lines it showed.
        protected static List<string> TapDialogueAway()
        {
            var lines = new List<string>();
            // Up to 60 s for the first dialogue to appear.
            Assert.True(RunUntil(() => UIManager.Instance.GetActivePopups().OfType<DialoguePopup>().Any(), 60));
            Assert.True(RunUntil(() =>
            {
                var dialogue = UIManager.Instance.GetActivePopups().OfType<DialoguePopup>().FirstOrDefault();
                // Done once no dialogue is active; each pass records the shown line and then taps
                // it.
                if (dialogue == null) return true;
                lines.Add(dialogue.TextRight.TextComponent.text);
                Program.Run("tap UIManager/Canvas/PopupsContainer/DialoguePopup");
                return false;
            }, 30));
            return lines;
        }

        // The condition, with a dialogue on screen tapped: a player without a profile has a story game's intro and outro dialogues.
        protected static Func<bool> TappingDialogues(Func<bool> condition) => () =>
        {
            // Taps only while a dialogue is shown; the condition is checked on every pass either
            // way.
            if (UIManager.Instance.GetActivePopups().OfType<DialoguePopup>().Any()) Program.Run("tap UIManager/Canvas/PopupsContainer/DialoguePopup");
            return condition();
        };

        protected static void Click(Component target)
        {
            // The click is sent straight to the object with ExecuteEvents, skipping raycasting.
            ExecuteEvents.Execute(target.gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
        }

        // Home shown with the player's coins on its HUD.
        protected static bool AtHome() => GameLogic.Instance.State == GameState.Home && UIManager.Instance.GetVisibleScreen() is HomeScreen && !string.IsNullOrEmpty(HUDText("ScTxt"));

        protected static string HUDText(string name)
        {
            var hud = UnityEngine.Object.FindObjectOfType<MainHUD>();
            // Null when there is no HUD or no text with that name.
            return hud == null ? null : hud.GetComponentsInChildren<TMPro.TextMeshProUGUI>().FirstOrDefault(t => t.name == name)?.text;
        }

        // The server's own options may follow, e.g. "tutorial=on" (a seed feature switched on).
        protected void StartServer(string options = "")
        {
            // The server's dll path comes from assembly metadata; First throws if that entry is
            // absent.
            var dll = typeof(HostTest).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>().First(a => a.Key == "GameServerDll").Value;
            var state = Path.Combine(Engine.PersistentDataPath, "server-state.json");
            // Arguments in order: port, state file, then any options.
            server = Process.Start(new ProcessStartInfo("dotnet", $"\"{dll}\" {port} \"{state}\" {options}") { RedirectStandardOutput = true, UseShellExecute = false });
            // The server says when it listens; a connection that reaches .NET's HttpListener while it is starting can crash it.
            var listening = new ManualResetEventSlim();
            // Data is null at the end of the stream; "== true" treats that as no match.
            server.OutputDataReceived += (sender, line) => { if (line.Data?.StartsWith("Game server stand-in") == true) listening.Set(); };
            server.BeginOutputReadLine();
            // The test fails if the ready line has not appeared within 30 s.
            Assert.True(listening.Wait(TimeSpan.FromSeconds(30)), "the server stand-in did not start");
            // A first sign-up warms the server up, so the game's boot, which counts game time, does not wait on a cold start.
            using (var http = new HttpClient()) http.PostAsync($"http://127.0.0.1:{port}/api/signup/guest", new StringContent("{}")).Wait();
        }

        protected JSONNode ServerState(string userId, string token, string path = "state")
        {
            using (var http = new HttpClient())
            {
                var request = new HttpRequestMessage(HttpMethod.Get, $"http://127.0.0.1:{port}/api/users/{userId}/{path}");
                request.Headers.Add("Weldaza-Access-Token", token);
                // Blocks until the server replies; the token travels in the access-token header.
                return JSON.Parse(http.Send(request).Content.ReadAsStringAsync().Result);
            }
        }

        static void CopyDirectory(string from, string to)
        {
            // File.Copy is called without overwrite, so a target file that already exists throws.
            foreach (var file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
            {
                var target = Path.Combine(to, Path.GetRelativePath(from, file));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target);
            }
        }
    }
}
