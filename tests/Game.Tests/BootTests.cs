using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using Game.Facades;
using Game.Logic;
using Game.UI;
using Game.UI.Home;
using Garvotor.UI;
using Garvotor.Utils;
using SimpleJSON;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityStandIn;
using Xunit;

namespace Game.Tests
{
    // The boot from GameLogic, on the scene the example host builds, against the server stand-in (stubs/GameServer) started on a free port.
    public class BootTests : EngineTest
    {
        // The game reads its settings once per process (LoadSettingsLoadingTask), so every boot here uses one port.
        static readonly int port = TestServer.FreePort();
        Process server;

        public BootTests()
        {
            var resources = Path.Combine(Engine.PersistentDataPath, "Resources");
            CopyDirectory(Path.Combine(AppContext.BaseDirectory, "Resources"), resources);
            File.WriteAllText(Path.Combine(resources, "Data", "settings-local.txt"),
                $"api.url=http://127.0.0.1:{port}/api\nplatform.url=http://127.0.0.1:{port}/platform\n");
            Engine.ResourcesPath = resources;
            AbstractFacade<PlayerFacade>.Instance.ClearAll();
        }

        public override void Dispose()
        {
            base.Dispose();
            ProcessWideTaskTriggers.Clear();
            if (server != null && !server.HasExited) server.Kill();
            server?.Dispose();
        }

        [Fact]
        public void BootSignsUpAGuestLoadsItsStateShowsHomeWithItsWalletAndTheShopButtonOpensTheServersProducts()
        {
            StartServer();
            StartScene();

            Assert.True(RunUntil(() => GameLogic.Instance.State == GameState.Home && !string.IsNullOrEmpty(HUDText("ScTxt")), 60));

            var player = AbstractFacade<PlayerFacade>.Instance;
            Assert.False(string.IsNullOrEmpty(player.GetUserId()));
            var vault = ServerState(player.GetUserId(), player.GetUserToken())["vault"];
            Assert.IsType<HomeScreen>(UIManager.Instance.GetVisibleScreen());
            Assert.Equal(vault["sc"].AsInt.ToString(), HUDText("ScTxt"));
            Assert.Equal(vault["hc"].AsInt.ToString(), HUDText("HcTxt"));

            var home = (HomeScreen)UIManager.Instance.GetVisibleScreen();
            ExecuteEvents.Execute(home.ShopButton.gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
            Assert.True(RunUntil(() => UnityEngine.Object.FindObjectsOfType<ShopProductView>().Length == 2, 10));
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
                foreach (var retry in UIManager.Instance.GetActivePopups().OfType<MessagePopup>().Where(p => !p.IsClosing))
                    ExecuteEvents.Execute(retry.OkButton.gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
                return UIManager.Instance.GetVisibleScreen() is HomeScreen;
            }, 60));
            Assert.Equal(GameState.Home, GameLogic.Instance.State);
        }

        // The boot installs the game's GameTaskTriggersService process-wide; the next test starts from none, as a new process would.
        sealed class ProcessWideTaskTriggers : Garvotor.TaskTriggers.TaskTriggersService
        {
            internal static void Clear() => instance = null;
        }

        // What the example host's start scene holds.
        static void StartScene()
        {
            var managers = new GameObject("Managers");
            managers.SetActive(false);
            managers.AddComponent<ManagersInstantiatorFromResources>().ResourcesPath = "Managers";
            managers.SetActive(true);
            var ui = new GameObject("UIManager");
            new GameObject("Canvas", typeof(Canvas), typeof(CanvasScaler)).transform.SetParent(ui.transform, false);
            ui.AddComponent<UIManager>();
            new GameObject("EventSystem", typeof(EventSystem), typeof(PixelDragThreshold));
            new GameObject("GameLogic").AddComponent<GameLogic>();
        }

        static bool RunUntil(Func<bool> condition, float seconds)
        {
            return Engine.RunUntil(() => { Thread.Sleep(2); return condition(); }, seconds);
        }

        static string HUDText(string name)
        {
            var hud = UnityEngine.Object.FindObjectOfType<MainHUD>();
            return hud == null ? null : hud.GetComponentsInChildren<TMPro.TextMeshProUGUI>().FirstOrDefault(t => t.name == name)?.text;
        }

        void StartServer()
        {
            var dll = typeof(BootTests).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>().First(a => a.Key == "GameServerDll").Value;
            server = Process.Start(new ProcessStartInfo("dotnet", $"\"{dll}\" {port}") { RedirectStandardOutput = true, UseShellExecute = false });
            server.BeginOutputReadLine();
            var until = DateTime.UtcNow.AddSeconds(30);
            while (true)
            {
                try { using (new TcpClient("127.0.0.1", port)) return; }
                catch (SocketException) when (DateTime.UtcNow < until && !server.HasExited) { Thread.Sleep(100); }
            }
        }

        JSONNode ServerState(string userId, string token)
        {
            using (var http = new HttpClient())
            {
                var request = new HttpRequestMessage(HttpMethod.Get, $"http://127.0.0.1:{port}/api/users/{userId}/state");
                request.Headers.Add("Weldaza-Access-Token", token);
                return JSON.Parse(http.Send(request).Content.ReadAsStringAsync().Result);
            }
        }

        static void CopyDirectory(string from, string to)
        {
            foreach (var file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
            {
                var target = Path.Combine(to, Path.GetRelativePath(from, file));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target);
            }
        }
    }
}
