using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Game.Facades;
using Game.GameData;
using Game.Inputs;
using Game.Logic;
using Game.Logic.Gameplay.Constructor;
using Game.Metrics;
using Game.Notifications;
using Game.Social;
using Game.UI;
using Game.UI.Home;
using Game.Utils;
using Garvotor.Analytics;
using Garvotor.UI;
using SimpleJSON;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    // The account and its services from the example host's scene against the server stand-in: credentials, reload, gems, Facebook, analytics, push.
    public class AccountTests : HostTest
    {
        /// <summary>
        /// Filled by the ExceptionCollector once CollectExceptions has run; a test that calls it
        /// asserts the list is empty at its end.
        /// </summary>
        readonly List<Exception> exceptions = new List<Exception>();
        /// <summary>
        /// The handler that was in place before CollectExceptions; it stays null when a test never
        /// collects, so Dispose leaves the logger alone.
        /// </summary>
        ILogHandler log;

        // From here on, the exceptions the game logs (the boot sets the game's own log handler once per process).
        void CollectExceptions()
        {
            // Saved first so the collector can forward every call to it and Dispose can restore
            // it.
            log = Debug.unityLogger.logHandler;
            Debug.unityLogger.logHandler = new ExceptionCollector(exceptions, log);
        }

        public override void Dispose()
        {
            // Debug.unityLogger is process-wide, so leaving the collector in place would keep
            // adding later tests' exceptions to this instance's list.
            if (log != null) Debug.unityLogger.logHandler = log;
            base.Dispose();
        }

        [Fact]
        public void AfterAServerRestartTheReloadAndASecondStartReachHomeAsTheSamePlayer()
        {
            StartServer();
            StartScene();
            Assert.True(RunUntil(AtHome, 60));
            var userId = AbstractFacade<PlayerFacade>.Instance.GetUserId();
            // Collecting starts only after the first boot has reached home, so only exceptions
            // from the restarts and the second start are checked.
            CollectExceptions();

            StopServer();
            StartServer();
            // The drag is played out in full, one engine step for each gesture step, before the
            // app restart begins.
            Program.Run("drag UIManager/Canvas/MainContainer/HomeScreen/Carousel/Scroll -100 0");
            while (Program.GestureStep()) UnityStandIn.Engine.Step();
            GameLogic.Instance.RestartApp();
            // The restart must pass through the Loading state before home is reached again, so a
            // home screen that never left does not count.
            Assert.True(RunUntil(() => GameLogic.Instance.State == GameState.Loading, 5));
            Assert.True(RunUntil(AtHome, 30));
            // The same id after the reload shows the player's credentials survived the server
            // restart rather than creating a new account.
            Assert.Equal(userId, AbstractFacade<PlayerFacade>.Instance.GetUserId());

            StartSceneAgain();
            Assert.True(RunUntil(AtHome, 60));
            Assert.Equal(userId, AbstractFacade<PlayerFacade>.Instance.GetUserId());
            Assert.Empty(exceptions);
        }

        [Fact]
        public void AGemPurchaseEndsUnpaidWithNoGemsAndNoReclaimAndAPaidOneIsCountedInByTheServer()
        {
            StartServer();
            StartScene();
            Assert.True(RunUntil(AtHome, 60));
            var player = AbstractFacade<PlayerFacade>.Instance;
            // The gem balance as the server holds it before any purchase; the later checks compare
            // against it.
            var gems = ServerState(player.GetUserId(), player.GetUserToken())["vault"]["hc"].AsInt;

            Program.Run("tap UIManager/Canvas/MainContainer/HomeScreen/ShopButton");
            Assert.True(RunUntil(() => Object.FindObjectsOfType<ShopProductView>().Length == 4, 10));
            var shop = Object.FindObjectOfType<ShopPopup>();
            // Only the cost texts named Cost in the gem grid are compared, in the order the
            // components are found.
            Assert.Equal(new[] { "€1.99", "€7.99" }, shop.HCGrid.GetComponentsInChildren<TMPro.TextMeshProUGUI>().Where(t => t.name == "Cost").Select(t => t.text));

            Program.Run("tap UIManager/Canvas/FrontContainer/ShopPopup/HCGrid/ShopProduct(Clone)/BtnBuy");
            Assert.True(RunUntil(() => Object.FindObjectOfType<MessagePopup>() != null, 5));
            var failed = Object.FindObjectOfType<MessagePopup>();
            Assert.Equal("The purchase could not be completed.", failed.MessageText.text);
            var state = ServerState(player.GetUserId(), player.GetUserToken());
            Assert.Equal(gems, state["vault"]["hc"].AsInt);
            Assert.Equal(0, state["stats"]["purchases"].AsInt);
            Assert.Equal(gems.ToString(), HUDText("HcTxt"));
            Click(failed.OkButton);

            UnityStandIn.PlayStore.PaysPurchases = true;
            try
            {
                Program.Run("tap UIManager/Canvas/FrontContainer/ShopPopup/HCGrid/ShopProduct(Clone)/BtnBuy");
                // The paid product adds 50 gems: the HUD must show gems + 50, and the server's
                // vault must match it afterwards.
                Assert.True(RunUntil(() => HUDText("HcTxt") == (gems + 50).ToString(), 5));
            }
            finally
            {
                UnityStandIn.PlayStore.PaysPurchases = false;
            }
            Assert.Equal(gems + 50, ServerState(player.GetUserId(), player.GetUserToken())["vault"]["hc"].AsInt);
        }

        [Fact]
        public void AFacebookLoginReachesTheServerAChallengeSentToFriendsIsOnTheServerAndOneReceivedIsWonFromTheInbox()
        {
            StartServer();
            StartScene();
            Assert.True(RunUntil(AtHome, 60));
            var player = AbstractFacade<PlayerFacade>.Instance;

            Program.Run("tap UIManager/Canvas/MainContainer/HomeScreen/MainHUDContainer/MainHUD(Clone)/SettingsButton");
            Assert.True(RunUntil(() => Object.FindObjectOfType<SettingsPopup>() != null, 5));
            Program.Run("tap UIManager/Canvas/FrontContainer/SettingsPopup/Facebook/Login");
            Assert.True(RunUntil(() => player.GetSocialNetworks().Contains(SocialNetwork.Facebook), 5));
            Assert.True(Object.FindObjectOfType<SettingsPopup>().LogoutGO.activeSelf);
            // The server's state file must hold the Facebook id after login, not just the game's
            // own list of social networks.
            Assert.Contains("\"FACEBOOK\":\"10000001\"", ServerStateFile());

            // A personal model of the player's, challenged to the friends as its preview's Challenge does.
            string modelId = null;
            // Saving the model reports its id through the callback, not on return, hence the wait
            // on modelId.
            GameInstances.commandsManager.SaveNewUserModel(new BlueprintDefinition(JSON.Parse(
                "{\"displayName\":\"Stick\",\"version\":1,\"size\":{\"x\":1,\"y\":1,\"z\":1},\"palette\":[\"FFFFFF\"],\"voxels\":[{\"position\":\"0|0|0\",\"color\":0}]}")),
                id => modelId = id);
            Assert.True(RunUntil(() => modelId != null, 5));
            List<SocialFriend> challenged = null;
            UIManager.Instance.ShowPopup("SelectableFriendsPopup", new FriendsPopupParameters
            {
                BlueprintId = modelId, BlueprintVersion = 1, DisplayName = "Stick", OnComplete = friends => challenged = friends
            });
            // The friends popup lists two friends; their names are sorted so the check does not
            // depend on the order the views are found.
            Assert.True(RunUntil(() => Object.FindObjectsOfType<SelectableFriendItemView>().Length == 2, 5));
            Assert.Equal(new[] { "Ana", "Bruno" }, Object.FindObjectsOfType<SelectableFriendItemView>().Select(f => f.NameText.text).OrderBy(n => n));
            Program.Run("tap UIManager/Canvas/PopupsContainer/SelectableFriendsPopup/ShareBtn");
            // No wait is needed here: the OnComplete callback has already run by the time the tap
            // command returns, with both friends chosen.
            Assert.Equal(2, challenged.Count);
            Assert.True(RunUntil(() => ServerStateFile().Contains("\"blueprintId\":\"" + modelId + "\""), 5));

            // Ana, a friend, challenged the player at their first Facebook login: the next start lists it in the inbox.
            StartSceneAgain();
            // After the second start the inbox must hold exactly one challenge, the one from Ana,
            // before the test goes on.
            Assert.True(RunUntil(() => AtHome() && player.GetPlayer().PlayerUserChallenges.GetAllUserChallenges().Count == 1, 60));
            // The coin balance before the challenge is played, read from the server, so the reward
            // can be checked there.
            var coins = ServerState(player.GetUserId(), player.GetUserToken())["vault"]["sc"].AsInt;
            UIManager.Instance.ShowPopup("SocialNewsfeedPopup", (UIPopupParameters)null, UIPopupShowMode.SHOW_IMMEDIATELY);
            Assert.True(RunUntil(() => Object.FindObjectOfType<SocialChallengeItemView>()?.NameText.text == "Ana", 5));
            Program.Run("tap UIManager/Canvas/PopupsContainer/SocialNewsfeedPopup/LoopScroll/Content/UserChallengeItem(Clone)/ExecuteBtn");
            // The wait goes through TappingDialogues until the constructor of the gameplay state
            // is playing.
            Assert.True(RunUntil(TappingDialogues(() => GameLogic.Instance.GetGameStateGamePlay()?.Constructor?.IsPlaying == true), 30));
            var constructor = GameLogic.Instance.GetGameStateGamePlay().Constructor;
            BuildModel(constructor);
            Assert.True(RunUntil(() => Object.FindObjectOfType<WinSocialChallengePopup>() != null, 30));
            var win = Object.FindObjectOfType<WinSocialChallengePopup>();
            Assert.Equal("Ana", win.FriendName.text);
            Assert.Equal("Ana's bench", win.DisplayName.text);
            // Winning Ana's challenge adds 40 coins on the server.
            Assert.Equal(coins + 40, ServerState(player.GetUserId(), player.GetUserToken())["vault"]["sc"].AsInt);
            Program.Run("tap UIManager/Canvas/PopupsContainer/WinSocialChallengePopup/ContinueButton");
            Assert.True(RunUntil(() => GameLogic.Instance.State != GameState.GamePlay, 10));
        }

        [Fact]
        public void ThePlayersIdReachesAnalyticsWhenThePlayerIsLoaded()
        {
            StartServer();
            StartScene();
            Assert.True(RunUntil(AtHome, 60));

            var analytics = Object.FindObjectOfType<AnalyticsManager>();
            // The tagger is read from the private field eventTagger; if that field is renamed,
            // GetField gives null and the test ends in a NullReferenceException instead of an
            // assertion.
            var tagger = (EventTagger)typeof(AnalyticsManager).GetField("eventTagger", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(analytics);
            Assert.Equal(AbstractFacade<PlayerFacade>.Instance.GetUserId(), tagger.UserId);
        }

        [Fact]
        public void ThePushTokenRegistersTheDeviceOnTheServer()
        {
            StartServer();
            StartScene();
            Assert.True(RunUntil(AtHome, 60));

            var token = FirebaseManager.Instance.Token;
            Assert.False(string.IsNullOrEmpty(token));
            // Registration is asynchronous, so the token is looked for in the server's state file
            // until it turns up.
            Assert.True(RunUntil(() => ServerStateFile().Contains(token), 5));
        }

        // The server stand-in's users as it keeps them, in its state file.
        static string ServerStateFile()
        {
            // FileNotFoundException and DirectoryNotFoundException derive from IOException, so a
            // missing or unreadable file gives an empty string and polling Contains simply stays
            // false.
            try { return File.ReadAllText(Path.Combine(UnityStandIn.Engine.PersistentDataPath, "server-state.json")); }
            catch (IOException) { return ""; }
        }

        /// <summary>
        /// Wraps the previous handler: each call still reaches it, and LogException also records
        /// the exception; messages logged with LogFormat, errors included, are not collected.
        /// </summary>
        sealed class ExceptionCollector : ILogHandler
        {
            readonly List<Exception> exceptions;
            readonly ILogHandler console;

            public ExceptionCollector(List<Exception> exceptions, ILogHandler console)
            {
                this.exceptions = exceptions;
                this.console = console;
            }

            public void LogFormat(LogType logType, Object context, string format, params object[] args) => console.LogFormat(logType, context, format, args);

            public void LogException(Exception exception, Object context)
            {
                exceptions.Add(exception);
                console.LogException(exception, context);
            }
        }
    }
}
