/*
 * Drives the game's real command path against a local TestServer, with no shortcut around it. Each
 * test sets the server's Answer, issues a command through GameInstances.commandsManager, and pumps
 * frames until a callback fires. It then checks both the recorded request and the player data that
 * the answer changed. The constructor points GameSettings.ApiUrl at the server and signs up
 * user-1. LoadState must run before a command, so that the player state exists and the request
 * queue holds only that command's traffic. GameSettings is static, so Dispose puts back the
 * captured ApiUrl and HttpTimeout for the next test.
 */
using System;
using System.IO;
using System.Threading;
using Game.Api;
using Game.Api.Worlds;
using Game.Data.Challenge;
using Game.Facades;
using Game.PlayerData;
using Game.Settings;
using Game.Utils;
using Garvotor.Localization;
using Garvotor.UI;
using Garvotor.Utils;
using SimpleJSON;
using TMPro;
using UnityEngine;
using UnityStandIn;
using Xunit;

namespace Game.Tests
{
    // Commands as the game sends them: GameInstances.commandsManager → Command → CommandHandler → RequestsManager → HTTP to a local server.
    public class CommandsTests : EngineTest
    {
        /// <summary>
        /// The server records each request in Requests and answers it with whatever its Answer
        /// delegate returns for that request.
        /// </summary>
        readonly TestServer server = new TestServer();
        /// <summary>
        /// Field initializers run before the constructor body, so these two hold the settings as
        /// they were before Set changes them.
        /// </summary>
        readonly string previousApiUrl = GameSettings.ApiUrl;
        readonly int previousTimeout = GameSettings.HttpTimeout;
        /// <summary>
        /// Parsed again for each test instance, so a test that edits it, as the wallet test does,
        /// changes only its own loaded state.
        /// </summary>
        readonly JSONNode state = JSON.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "TestResources", "Data", "state", "player-state.json")));

        public CommandsTests()
        {
            // The "api" suffix is why every asserted path below starts with /api/.
            Set("ApiUrl", server.Url + "api");
            PlayerFacade.Instance.SignUp("user-1", "token-1", Game.Social.SocialNetwork.PlayGames);
        }

        public override void Dispose()
        {
            // Restored because GameSettings is static and would otherwise carry this test's server
            // URL and timeout into the next test.
            Set("ApiUrl", previousApiUrl);
            Set("HttpTimeout", previousTimeout);
            server.Dispose();
            base.Dispose();
        }

        static UIManager UI => MonoBehaviourSingleton<UIManager>.Instance;

        // As LoadSettingsLoadingTask sets a loaded setting.
        static void Set(string property, object value)
        {
            // SetValue takes a null target because the properties are static; a misspelt name
            // makes GetProperty return null, and the call then throws.
            typeof(GameSettings).GetProperty(property).SetValue(null, value);
        }

        void LoadState()
        {
            // Every request made during the load gets the fixture's state; tests replace Answer
            // after this.
            server.Answer = r => new TestServer.Reply { Body = state.ToString() };
            var loaded = false;
            GameInstances.commandsManager.GetPlayerState(s => loaded = true);
            TestServer.Pump(() => loaded);
            // Cleared so that the assertions that follow count only the command under test, not
            // the state load.
            server.Requests.Clear();
        }

        // Runs frames for a while with real time passing, so that anything sent would reach the server.
        static void Settle()
        {
            // Thirty frames with 5 ms sleeps give at least 150 ms of wall time, enough to show
            // that nothing further was sent.
            for (var i = 0; i < 30; i++)
            {
                Engine.Step();
                Thread.Sleep(5);
            }
        }

        static void ClosePopupShowing(string messageId)
        {
            TestServer.Pump(() => UI.AnyPopupActive);
            // Only the first active popup is checked, so the message popup must be the one
            // showing; its text is compared with the message id exactly.
            var popup = UI.GetActivePopups()[0];
            Assert.Equal("MessagePopup", popup.name);
            Assert.Equal(messageId, popup.GetComponentInChildren<TextMeshProUGUI>().text);
            // Invoking the OK button's handler is what releases the held command in the retry
            // tests.
            popup.OkButton.onClick.Invoke();
        }

        static StageCompletedData Rebuild()
        {
            // As the first test checks in the request body, 38 is seconds, 120 placed, 2 glitches,
            // 1 missed and 9 maxStreak.
            return new StageCompletedData("desert-stage1", 38, 120, 2, 1, 9, 4);
        }

        [Fact]
        public void CompleteStageSendsItsStatsAsTheSignedUpUserAppliesTheAnsweredEffectsAndMapsTheGrade()
        {
            LoadState();
            GameInstances.LocalizationManager.UserLanguage = LocalizationManager.Language.es;
            server.Answer = r => new TestServer.Reply
            {
                Body = "{\"grade\":3,\"builtCount\":4,\"effects\":[{\"type\":\"ADD_SOFT_CURRENCY\",\"quantity\":25}]}"
            };
            CompleteStageResponse response = null;

            GameInstances.commandsManager.CompleteStage(Rebuild(), r => response = r);
            TestServer.Pump(() => response != null);

            // Dequeues the CompleteStage request, which is first because LoadState emptied the
            // queue.
            Assert.True(server.Requests.TryDequeue(out var sent));
            Assert.Equal("PUT", sent.Method);
            Assert.Equal("/api/users/user-1/stages/desert-stage1/complete", sent.Path);
            Assert.Equal("?language=es", sent.Query);
            Assert.Equal("token-1", sent.Headers["Weldaza-Access-Token"]);
            Assert.Equal("es", sent.Headers["Weldaza-Language"]);
            Assert.Equal("ANDROID", sent.Headers["Weldaza-Platform"]);
            Assert.Equal(Application.version, sent.Headers["Weldaza-Client-Version"]);
            // The request id starts with the user id and a dash; the retry test compares this
            // header across attempts.
            Assert.StartsWith("user-1-", sent.Headers["Weldaza-Request-Id"]);
            var body = JSON.Parse(sent.Body);
            Assert.Equal(new[] { 38, 1, 2, 9, 120 }, new[] { body["seconds"].AsInt, body["missed"].AsInt, body["glitches"].AsInt, body["maxStreak"].AsInt, body["placed"].AsInt });

            Assert.Equal(3, response.Grade);
            Assert.Equal(4, response.BuiltCount);
            Assert.Single(response.Effects);
            // 145 is the loaded wallet plus the 25 from the answered ADD_SOFT_CURRENCY effect, so
            // the effect was applied locally.
            Assert.Equal(145, WalletFacade.Instance.GetSoftCurrency());
            var stage = MapFacade.Instance.GetStage("desert-stage1");
            Assert.Equal(StageState.Completed, stage.State);
            Assert.Equal(3, stage.Grade);
            Assert.Equal(38f, stage.Stats.Seconds);
            Assert.Equal(4, stage.Stats.BuiltCount);
        }

        [Fact]
        public void ARequiredVersionAnswerHoldsTheCommandOnTheForcedUpdatePopupAndRetriesItWhenClosed()
        {
            LoadState();
            // Count is 1 while the first command request is answered, so only that request gets
            // the 426 with a required version; the retry finds two recorded requests and succeeds.
            server.Answer = r => server.Requests.Count == 1
                ? new TestServer.Reply { Status = 426, Body = "{\"error\":\"old\"}", Headers = { ["Weldaza-Required-Version"] = "9.0.0" } }
                : new TestServer.Reply { Body = "{\"grade\":1,\"builtCount\":4,\"effects\":[]}" };
            CompleteStageResponse response = null;
            string failure = null;

            GameInstances.commandsManager.CompleteStage(Rebuild(), r => response = r, (code, message) => failure = code);
            TestServer.Pump(() => UI.AnyPopupActive);
            // Lets time pass with the popup open, so the single request asserted below shows that
            // the command was held rather than retried.
            Settle();
            Assert.Single(server.Requests);
            Assert.Null(response);

            ClosePopupShowing("FORCED_UPDATE");
            TestServer.Pump(() => response != null || failure != null);

            Assert.Null(failure);
            Assert.Equal(1, response.Grade);
            Assert.True(server.Requests.TryDequeue(out var first));
            Assert.True(server.Requests.TryDequeue(out var retried));
            Assert.Equal(first.Path, retried.Path);
            // The retry carries the same request id as the first attempt.
            Assert.Equal(first.Headers["Weldaza-Request-Id"], retried.Headers["Weldaza-Request-Id"]);
        }

        [Fact]
        public void ARequestTimedOutBySettingsIsRetriedAfterTheConnectionPopupAndTheStageIsPaidOnce()
        {
            LoadState();
            // The first reply's 3000 ms delay outlasts this timeout, so that request fails and the
            // connection popup appears; the second reply has no delay.
            Set("HttpTimeout", 300);
            server.Answer = r => new TestServer.Reply { DelayMs = server.Requests.Count == 1 ? 3000 : 0 };
            Validation validation = null;
            var activated = false;
            string failure = null;

            GameInstances.commandsManager.ActivateStage("desert-stage2", v => validation = v, () => activated = true, (code, message) => failure = code);
            ClosePopupShowing("CONNECTION_PROBLEM");
            TestServer.Pump(() => activated || failure != null);

            Assert.True(validation.Success);
            Assert.Null(failure);
            // Two requests reach the same activate path, yet the wallet check below expects the
            // stage to be paid for only once.
            Assert.Equal(2, server.Requests.Count);
            Assert.All(server.Requests, sent => Assert.Equal("/api/users/user-1/stages/desert-stage2/activate", sent.Path));
            Assert.Equal(20, WalletFacade.Instance.GetSoftCurrency());
            Assert.Equal(StageState.Activated, MapFacade.Instance.GetStage("desert-stage2").State);
        }

        [Fact]
        public void AStageTheWalletCannotPayIsRefusedBeforeAnyRequest()
        {
            // Set before LoadState, so the server returns a state whose wallet holds 50 soft
            // currency.
            state["vault"]["sc"] = new JSONData(50);
            LoadState();
            Validation validation = null;
            var answered = false;

            GameInstances.commandsManager.ActivateStage("desert-stage2", v => validation = v, () => answered = true, (code, message) => answered = true);
            // Validation runs locally and reports through its own callback; neither the success
            // callback nor the fail callback fires.
            TestServer.Pump(() => validation != null);
            Settle();

            Assert.Equal(RejectCause.CantAfford, validation.Cause);
            Assert.False(answered);
            Assert.Empty(server.Requests);
            Assert.Equal(50, WalletFacade.Instance.GetSoftCurrency());
            Assert.NotEqual(StageState.Activated, MapFacade.Instance.GetStage("desert-stage2").State);
        }

        // The chest's claim refused by the server reaches the claim's fail callback, which unblocks the chest for the next tap.
        [Fact]
        public void APeriodicRewardClaimRefusedByTheServerReachesItsFailCallback()
        {
            LoadState();
            server.Answer = r => new TestServer.Reply { Status = 409, Body = "{\"error\":\"not_ready\",\"message\":\"Not yet\"}" };
            var failed = false;

            new Game.PeriodicReward.ClaimPeriodicReward(GameInstances.commandsManager).Do(reward => { }, () => failed = true);
            TestServer.Pump(() => failed, 5000);

            // Assert.Single checks that exactly one request was sent and returns it for the path
            // check.
            Assert.Equal("/api/users/user-1/claim-periodic-reward", Assert.Single(server.Requests).Path);
        }
    }
}
