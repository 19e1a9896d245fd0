/*
 * Drives the home screen's reward and settings UI from end to end. Each test starts the server and
 * the scene, polls RunUntil until the home state is reached, then sends taps. The first test
 * claims today's daily reward and checks the wallet, the HUD and the server's reward and vault
 * records. It then opens the periodic chest and checks that a second tap pays nothing. The second
 * test drives the settings popup through Program.Run's typed "tap" and "choose" lines, and
 * captures Console output to read the URLs its links open.
 */
using System;
using System.IO;
using System.Linq;
using Assets.Scripts.Game.DailyReward.Domain.prize;
using Game.Facades;
using Game.Logic;
using Game.UI;
using Game.UI.Popups.DailyRewardPopUp;
using Game.Utils;
using Garvotor.Localization;
using Garvotor.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Game.Tests
{
    // Jobs 27, 28 and 32 from Home: the daily reward calendar, the periodic chest and the settings popup, against the server stand-in.
    public class RewardsJobTests : HostTest
    {
        [Fact]
        public void TodaysDailyRewardAndTheReadyChestPayIntoTheWalletAsTheServerDoesThenTheChestCountsDown()
        {
            StartServer();
            StartScene();
            DailyRewardButton daily = null;
            // The assignment inside the predicate keeps the found button for the later taps; its
            // active badge is the sign that a daily reward can be claimed.
            Assert.True(RunUntil(() => GameLogic.Instance.State == GameState.Home
                && (daily = UnityEngine.Object.FindObjectOfType<DailyRewardButton>()) != null && daily.Badge.gameObject.activeSelf, 60));
            var player = AbstractFacade<PlayerFacade>.Instance;
            var wallet = AbstractFacade<WalletFacade>.Instance;
            // The balance is taken before the claim so later checks compare a difference, not a
            // fixed amount.
            var sc = wallet.GetSoftCurrency();

            Tap(daily.gameObject);
            DailyRewardItemView today = null;
            // Today's item is the one whose claim button is active in the hierarchy.
            // FirstOrDefault gives null until the popup has built its items, which keeps RunUntil
            // polling.
            Assert.True(RunUntil(() => (today = UnityEngine.Object.FindObjectsOfType<DailyRewardItemView>()
                .FirstOrDefault(i => i.ClaimButton.gameObject.activeInHierarchy)) != null, 10));
            var reward = GameInstances.dailyRewardBoards.Find().GetByDay(today.GetDay());
            // Single fails if the day has more than one prize, and IsType fails unless that prize
            // is soft currency, so the expected gain is exactly prize.Quantity.
            var prize = Assert.IsType<SoftCurrencyPrize>(Assert.Single(reward.Prizes));
            Tap(today.ClaimButton.gameObject);

            // The wallet and the HUD text must both show the new sum in the same poll; with 500
            // before and a quantity of 50, both must read 550.
            Assert.True(RunUntil(() => wallet.GetSoftCurrency() == sc + prize.Quantity && HomeHUDText() == (sc + prize.Quantity).ToString(), 10));
            Assert.True(reward.IsClaimed());
            Assert.False(daily.Badge.gameObject.activeSelf);
            // The server's record is matched by day number, not by position, so the order in which
            // the server lists its rewards doesn't matter.
            var serverDay = ServerState(player.GetUserId(), player.GetUserToken(), "dailyreward")["rewards"].Childs.First(r => r["day"].AsInt == reward.Day);
            Assert.Equal("CLAIMED", serverDay["status"]["id"].Value);
            // The client's balance must equal the server vault's soft currency, so a credit made
            // only on the client fails here.
            Assert.Equal(wallet.GetSoftCurrency(), ServerState(player.GetUserId(), player.GetUserToken())["vault"]["sc"].AsInt);

            var chest = UnityEngine.Object.FindObjectOfType<PeriodicRewardButton>();
            Assert.True(chest.Badge.activeSelf);
            sc = wallet.GetSoftCurrency();
            Tap(chest.gameObject);
            // A countdown starting "03:59" right after opening means the next claim is just under
            // four hours away.
            Assert.True(RunUntil(() => chest.CountDown.gameObject.activeSelf && chest.CountDown.text.StartsWith("03:59"), 10));
            Assert.False(chest.Badge.activeSelf);
            var state = ServerState(player.GetUserId(), player.GetUserToken());
            Assert.True(wallet.GetSoftCurrency() > sc);
            Assert.Equal(state["vault"]["sc"].AsInt, wallet.GetSoftCurrency());
            // Both sides must agree on when the chest reopens: the server's timestamp, converted
            // by TimeHelper, equals the player's next claim date.
            Assert.Equal(TimeHelper.GetDateTime(state["next_periodic_reward"].AsLong), player.GetPlayer().PeriodicRewardNextClaimDate);

            sc = wallet.GetSoftCurrency();
            Tap(chest.gameObject);
            // Assert.False expects RunUntil to time out, so for two seconds a tap on the
            // counting-down chest must not change the wallet.
            Assert.False(RunUntil(() => wallet.GetSoftCurrency() != sc, 2));
        }

        [Fact]
        public void SettingsTapsToggleTheSoundsChooseTheLanguageAndOpenTheSupportPrivacyAndTermsPages()
        {
            StartServer();
            StartScene();
            Assert.True(RunUntil(() => GameLogic.Instance.State == GameState.Home && UnityEngine.Object.FindObjectOfType<MainHUD>() != null, 60));
            // Prefix of the popup's children, joined to each child name in the typed tap lines.
            const string popup = "UIManager/Canvas/FrontContainer/SettingsPopup/";
            Program.Run("tap UIManager/Canvas/MainContainer/HomeScreen/MainHUDContainer/MainHUD(Clone)/SettingsButton");
            SettingsPopup settings = null;
            Assert.True(RunUntil(() => (settings = UIManager.Instance.GetActivePopups().OfType<SettingsPopup>().FirstOrDefault()) != null, 10));
            Assert.Equal("English", settings.Languages.Dropdown.options[settings.Languages.Dropdown.value].text);
            var sound = Garvotor.Utils.MonoBehaviourSingleton<Garvotor.Sound.SoundManager>.Instance;
            // The predicate is never true, so this only lets half a second of frames pass before
            // the toggles are tapped.
            RunUntil(() => false, 0.5f);

            Program.Run("tap " + popup + "FxToggle");
            Program.Run("tap " + popup + "MusicToggle");
            // One FxToggle tap zeroes both the FX and the UI volume, and one MusicToggle tap
            // zeroes music.
            Assert.Equal(new[] { 0f, 0f, 0f }, new[] { sound.FXVolume, sound.UIVolume, sound.MusicVolume });
            // An active "SwickOff" child is the toggle's off look; a second music tap brings the
            // volume back to 1 and hides it.
            Assert.True(settings.FxToggle.transform.Find("SwickOff").gameObject.activeSelf);
            Program.Run("tap " + popup + "MusicToggle");
            Assert.Equal(1f, sound.MusicVolume);
            Assert.False(settings.MusicToggle.transform.Find("SwickOff").gameObject.activeSelf);

            // Option index 1 is expected to be Spanish, so the user id label is then checked in
            // its Spanish wording.
            Program.Run("choose " + popup + "Languages 1");
            Assert.Equal(LocalizationManager.Language.es, LocalizationManager.Instance.CurrentLanguage);
            Assert.Equal("ID de jugador: " + AbstractFacade<PlayerFacade>.Instance.GetUserId(), settings.transform.Find("UserId").GetComponent<TMPro.TMP_Text>().text);

            var log = new StringWriter();
            var stdout = Console.Out;
            // Console output is redirected so the opened URLs can be read back; finally restores
            // the writer even if a tap throws.
            Console.SetOut(log);
            try
            {
                foreach (var link in new[] { "SupportButton", "PrivacyButton", "TermsButton" }) Program.Run("tap " + popup + link);
            }
            finally
            {
                Console.SetOut(stdout);
            }
            // Each OpenURL line is kept from its "http" onward, so the list follows the tap order:
            // support, privacy, terms.
            var opened = log.ToString().Split('\n').Where(l => l.Contains("Application.OpenURL: ")).Select(l => l.Substring(l.IndexOf("http"))).ToList();
            Assert.Equal(3, opened.Count);
            Assert.StartsWith("https://support.example/?app=Valdelin&", opened[0]);
            Assert.Contains("userId=" + AbstractFacade<PlayerFacade>.Instance.GetUserId(), opened[0]);
            // Splitting only on '\n' can leave a trailing '\r' or space, which Trim removes before
            // the exact comparison.
            Assert.Equal(new[] { "http://company.example/en/privacy/", "http://company.example/en/terms/" }, opened.Skip(1).Select(u => u.Trim()));
        }

        static void Tap(GameObject target)
        {
            // ExecuteEvents calls the target's click handlers directly, with no raycast, using the
            // current EventSystem.
            ExecuteEvents.Execute(target, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
        }

        static string HomeHUDText()
        {
            var home = UnityEngine.Object.FindObjectOfType<Game.UI.Home.HomeScreen>();
            // Reads the soft currency label of the MainHUD under the home screen; this throws if
            // no HomeScreen exists.
            return home.MainHUDContainer.GetComponentInChildren<MainHUD>().ScTxt.text;
        }
    }
}
