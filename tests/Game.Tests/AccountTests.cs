using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Game.Facades;
using Game.Logic;
using Game.Metrics;
using Game.Notifications;
using Garvotor.Analytics;
using Game.UI.Home;
using Garvotor.UI;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    // The account and its services from the example host's scene against the server stand-in: credentials, reload, gems, Facebook, analytics, push.
    public class AccountTests : HostTest
    {
        readonly List<Exception> exceptions = new List<Exception>();
        ILogHandler log;

        // From here on, the exceptions the game logs (the boot sets the game's own log handler once per process).
        void CollectExceptions()
        {
            log = Debug.unityLogger.logHandler;
            Debug.unityLogger.logHandler = new ExceptionCollector(exceptions, log);
        }

        public override void Dispose()
        {
            if (log != null) Debug.unityLogger.logHandler = log;
            base.Dispose();
        }

        static bool AtHome() => GameLogic.Instance.State == GameState.Home && UIManager.Instance.GetVisibleScreen() is HomeScreen && !string.IsNullOrEmpty(HUDText("ScTxt"));

        [Fact]
        public void AfterAServerRestartTheReloadAndASecondStartReachHomeAsTheSamePlayer()
        {
            StartServer();
            StartScene();
            Assert.True(RunUntil(AtHome, 60));
            var userId = AbstractFacade<PlayerFacade>.Instance.GetUserId();
            CollectExceptions();

            StopServer();
            StartServer();
            Program.Run("drag UIManager/Canvas/MainContainer/HomeScreen/Carousel/Scroll -100 0");
            while (Program.GestureStep()) UnityStandIn.Engine.Step();
            GameLogic.Instance.RestartApp();
            Assert.True(RunUntil(() => GameLogic.Instance.State == GameState.Loading, 5));
            Assert.True(RunUntil(AtHome, 30));
            Assert.Equal(userId, AbstractFacade<PlayerFacade>.Instance.GetUserId());

            StartSceneAgain();
            Assert.True(RunUntil(AtHome, 60));
            Assert.Equal(userId, AbstractFacade<PlayerFacade>.Instance.GetUserId());
            Assert.Empty(exceptions);
        }

        [Fact]
        public void ThePlayersIdReachesAnalyticsWhenThePlayerIsLoaded()
        {
            StartServer();
            StartScene();
            Assert.True(RunUntil(AtHome, 60));

            var analytics = Object.FindObjectOfType<AnalyticsManager>();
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
            Assert.True(RunUntil(() => ServerStateFile().Contains(token), 5));
        }

        // The server stand-in's users as it keeps them, in its state file.
        static string ServerStateFile()
        {
            try { return File.ReadAllText(Path.Combine(UnityStandIn.Engine.PersistentDataPath, "server-state.json")); }
            catch (IOException) { return ""; }
        }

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
