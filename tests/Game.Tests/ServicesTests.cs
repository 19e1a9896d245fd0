/*
 * Scene tests of services the boot wires up: analytics events, the blueprint cache's version file,
 * the notifications manager across a restart, and the terms popup for a new guest. Recorder is
 * added by reflection to AnalyticsManager's private event tagger, so tests can read each tagged
 * key. Around Engine.Quit, LogCollector replaces Unity's log handler and forwards every call to
 * the previous one, which lets the quit's exceptions and formatted lines be checked. The original
 * handler is put back in a finally block.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Game.Logic;
using Game.Metrics;
using Game.Notifications;
using Game.UI;
using Game.UI.Home;
using Garvotor.Analytics;
using Garvotor.Analytics.Data;
using Garvotor.Analytics.Taggers.Design;
using Garvotor.UI;
using UnityEngine;
using UnityStandIn;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    // The engagement and engine services from the example host's scene: the banner's events, the blueprint cache's version, a reload during the first boot, the terms popup.
    public class ServicesTests : HostTest
    {
        /// <summary>
        /// Stores each event as its key, with ":" and the ad_space property appended when the event
        /// carries one; a banner on the base becomes the banner key plus ":BaseBuilding".
        /// </summary>
        sealed class Recorder : ITagEvent
        {
            public readonly List<string> Events = new List<string>();
            public void TagEvent(string eventKey, Properties data) { Events.Add(eventKey + (data.Data.TryGetValue("ad_space", out var space) ? ":" + space : "")); }
        }

        /// <summary>
        /// Keeps what it receives and passes everything on to the wrapped handler, so output still
        /// reaches the console.
        /// </summary>
        sealed class LogCollector : ILogHandler
        {
            readonly ILogHandler console;
            public readonly List<Exception> Exceptions = new List<Exception>();
            public readonly List<string> Lines = new List<string>();
            public LogCollector(ILogHandler console) { this.console = console; }
            public void LogFormat(LogType logType, Object context, string format, params object[] args)
            {
                // Lines are stored already formatted so assertions match the final text.
                Lines.Add(string.Format(format, args));
                console.LogFormat(logType, context, format, args);
            }
            public void LogException(Exception exception, Object context) { Exceptions.Add(exception); console.LogException(exception, context); }
        }

        static Recorder RecordAnalytics()
        {
            var recorder = new Recorder();
            var analytics = Object.FindObjectOfType<AnalyticsManager>();
            ((EventTagger)typeof(AnalyticsManager).GetField("eventTagger", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(analytics)).RegisterTagger(recorder);
            return recorder;
        }

        [Fact]
        public void TheBannerShownOnTheBaseIsCounted()
        {
            StartServer();
            StartScene();
            Assert.True(RunUntil(AtHome, 60));
            var recorder = RecordAnalytics();

            Program.Run("tap UIManager/Canvas/MainContainer/HomeScreen/BaseButton");
            // The banner event is tagged some frames after the tap, so the test polls for it.
            Assert.True(RunUntil(() => recorder.Events.Contains(MetricEvents.EVENT_MON_BANNER + ":BaseBuilding"), 10));
        }

        [Fact]
        public void TheBootClearsABlueprintCacheBelowItsMinimumVersionAndStampsIt()
        {
            // The cache is prepared before the server and scene start, so the boot finds version
            // "1.9" and a stray file.
            var cache = Path.Combine(Engine.PersistentDataPath, "cache");
            Directory.CreateDirectory(cache);
            File.WriteAllText(Path.Combine(cache, "client_cache.version"), "1.9");
            File.WriteAllText(Path.Combine(cache, "old.png"), "");
            StartServer();
            StartScene();
            Assert.True(RunUntil(AtHome, 60));

            // The stray file being gone shows the cache was cleared; the version file must then
            // hold Application.version.
            Assert.False(File.Exists(Path.Combine(cache, "old.png")));
            Assert.Equal(Application.version, File.ReadAllText(Path.Combine(cache, "client_cache.version")));
        }

        [Fact]
        public void AReloadDuringTheFirstBootLeavesOneNotificationsManagerAndTheQuitReschedulesWithoutError()
        {
            StartServer();
            StartScene();
            Assert.True(RunUntil(AtHome, 60));
            StopServer();
            // The saved server state is deleted before the restart, so the second scene start
            // meets a server without the first run's state.
            File.Delete(Path.Combine(Engine.PersistentDataPath, "server-state.json"));
            StartServer();

            StartSceneAgain();
            Assert.True(RunUntil(() => UIManager.Instance.GetActivePopups().OfType<MessagePopup>().Any(), 30));
            Program.Run("tap UIManager/Canvas/FrontContainer/MessagePopup/OkButton");
            // After OK is tapped, the test waits for a MessagePopup that isn't closing, then
            // checks that both scene starts left a single NotificationsManager.
            Assert.True(RunUntil(() => UIManager.Instance.GetActivePopups().OfType<MessagePopup>().Any(p => !p.IsClosing), 30));
            Assert.Single(Object.FindObjectsOfType<NotificationsManager>());

            var log = Debug.unityLogger.logHandler;
            var errors = new LogCollector(log);
            // Exceptions raised during the quit are collected; finally puts the previous handler
            // back even if Quit throws.
            Debug.unityLogger.logHandler = errors;
            try { Engine.Quit(); }
            finally { Debug.unityLogger.logHandler = log; }
            Assert.Empty(errors.Exceptions);
        }

        // Once the player has a profile (the tutorial's end), the quit schedules the Hypercube's notification with its text.
        [Fact]
        public void AtTheQuitAPlayerWithAProfileGetsTheHypercubeNotificationWithItsText()
        {
            StartServer();
            StartScene();
            Assert.True(RunUntil(AtHome, 60));
            var done = false;
            // The success callback sets done; the test waits on it so the quit runs for a player
            // who has a profile.
            Game.Utils.GameInstances.commandsManager.CreateProfile("Tester", Game.PlayerData.UserGender.FEMALE, 20, Game.PlayerData.UserAvatar.AVATAR_B, null, () => done = true, null);
            Assert.True(RunUntil(() => done, 30));

            var log = Debug.unityLogger.logHandler;
            var lines = new LogCollector(log);
            Debug.unityLogger.logHandler = lines;
            try { Engine.Quit(); }
            finally { Debug.unityLogger.logHandler = log; }
            // The notification must be logged with its text in quotes, and no logged line may
            // report a missing text.
            Assert.Contains(lines.Lines, line => line.StartsWith("Local notification \"All your Hypercube tries are back!\""));
            Assert.DoesNotContain(lines.Lines, line => line.Contains("no text"));
        }

        [Fact]
        public void ANewGuestAcceptsTheTermsOnceBeforeHome()
        {
            StartServer();
            Program.StartScene();
            // The recorder is registered right after the scene starts so the popup's shown event
            // is caught.
            var recorder = RecordAnalytics();
            Assert.True(RunUntil(() => Object.FindObjectOfType<GDPRPopUp>() != null, 10));
            var popup = Object.FindObjectOfType<GDPRPopUp>();
            Assert.Equal("Important", popup.TitleText.text);
            Assert.Equal("Terms of Service", popup.TermsText.text);
            Assert.Contains(MetricEvents.GDPR_SHOWN, recorder.Events);
            // For three seconds home must not be reached while the terms wait for acceptance.
            Assert.False(RunUntil(AtHome, 3));

            Program.Run("tap GDPRPopUp(Clone)/TermsButton");
            Assert.Contains(MetricEvents.GDPR_TERMS_OPENED, recorder.Events);
            Program.Run("tap GDPRPopUp(Clone)/AcceptButton");
            Assert.Contains(MetricEvents.GDPR_TERMS_ACCEPTED, recorder.Events);
            Assert.True(RunUntil(AtHome, 60));
            Assert.Null(Object.FindObjectOfType<GDPRPopUp>());

            StartSceneAgain();
            // After the restart the wait ends on the popup or on home, whichever comes first, and
            // it must be home: accepted terms are not asked again.
            Assert.True(RunUntil(() => Object.FindObjectOfType<GDPRPopUp>() != null || AtHome(), 60));
            Assert.True(AtHome());
        }
    }
}
