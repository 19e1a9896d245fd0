/*
 * Plays the game scene through Program.Run tap and type commands, against a server the host
 * fixture starts, waiting with RunUntil between actions for screens, popups and game state. The
 * first test takes a new player through two tutorial models, two desert stages, the
 * unlocked-feature popup and the profile form, then reads the saved profile back from the server.
 * The second test reaches the profile form from the home screen and checks that a two-letter name
 * is refused with nothing stored. Build, ContinueStage and OpenedProfilePopup are shared waits,
 * and each asserts that its state was reached before the timeout.
 */
using System.Linq;
using Game.Facades;
using Game.Logic;
using Game.UI;
using Game.UI.Home;
using Garvotor.Tasks;
using Garvotor.UI;
using Xunit;

namespace Game.Tests
{
    // Jobs 13 and 14: the onboarding tutorial (the server started with the tutorial feature on) and the profile popup that ends it.
    public class TutorialTests : HostTest
    {
        /// <summary>
        /// Scene path of the profile popup, used as the prefix for the type and tap commands sent
        /// to its children.
        /// </summary>
        const string Profile = "UIManager/Canvas/PopupsContainer/FillUserProfilePopup";

        [Fact]
        public void ANewPlayerBuildsTheFirstModelsAndTwoDesertStagesThenSetsTheProfileAndIsHome()
        {
            StartServer("tutorial=on");
            StartScene();

            TapDialogueAway();
            Build("screeny", 4, 2);
            TapDialogueAway();
            Build("ducky", 2, 2);
            WinTutorialChallengePopup won = null;
            // The assignment inside the condition keeps the popup that was found for the next
            // assertion.
            Assert.True(RunUntil(() => (won = UIManager.Instance.GetActivePopups().OfType<WinTutorialChallengePopup>().FirstOrDefault()) != null, 30));
            Assert.Equal("Ducky", won.ModelNameText.text);
            Program.Run("tap UIManager/Canvas/PopupsContainer/WinTutorialChallengePopup/ContinueButton");

            HelpingHand hand = null;
            // Waits for the helping hand and the island map together. The missing HomeButton then
            // shows the map has no way home at this point.
            Assert.True(RunUntil(() => (hand = UnityEngine.Object.FindObjectOfType<HelpingHand>()) != null && GameLogic.Instance.State == GameState.IslandMap, 60));
            Assert.Null(UnityEngine.GameObject.Find("UIManager/Canvas/MainContainer/IslandMapScreen/HomeButton"));
            Program.Run("tap IslandMap(Clone)/map_1(Clone)/Stages/Stage1/StagesContent(Clone)");
            Build("cactus", 1, 4);
            // Once the cactus is built, the hand object is inactive.
            Assert.False(hand.gameObject.activeSelf);
            ContinueStage();

            // Checks that the dismissed dialogue includes this line.
            Assert.Contains("A cactus in the sand: the desert is coming to life!", TapDialogueAway());
            Assert.True(RunUntil(TappingDialogues(() => UnityEngine.Object.FindObjectOfType<HelpingHand>() != null), 20));
            Program.Run("tap IslandMap(Clone)/map_1(Clone)/Stages/Stage2/StagesContent(Clone)");
            Build("pyramid", 4, 1);
            ContinueStage();
            Assert.True(RunUntil(TappingDialogues(() => UIManager.Instance.GetActivePopups().OfType<UnlockedGameFeaturePopup>().Any()), 30));
            Program.Run("tap UIManager/Canvas/PopupsContainer/UnlockedGameFeaturePopup/IslandUnlocked/ConfirmButton");

            TapDialogueAway();
            var popup = OpenedProfilePopup();
            Program.Run($"type {Profile}/NameInput Alex");
            Program.Run($"tap {Profile}/Gender/FemaleToggle");
            Program.Run($"tap {Profile}/Avatars/Avatar2");
            Program.Run($"tap {Profile}/Age/RightBtn");
            // A condition that never holds just runs frames until the timeout, giving the age
            // change time to settle before Confirm is tapped.
            RunUntil(() => false, 1);
            Program.Run($"tap {Profile}/ConfirmButton");

            var player = AbstractFacade<PlayerFacade>.Instance;
            Assert.True(RunUntil(() => popup == null && player.HasCompletedTutorial(), 30));
            var profile = ServerState(player.GetUserId(), player.GetUserToken())["profile"];
            // The four stored fields are compared as one tuple, so a single assert checks the
            // name, gender, age and avatar together.
            Assert.Equal(("Alex", "F", 13, "AVATAR_C"), (profile["name"].Value, profile["gender"].Value, profile["age"].AsInt, profile["avatar"].Value));
            Assert.True(RunUntil(() => UIManager.Instance.GetVisibleScreen() is HomeScreen && UIManager.Instance.GetActivePopups().Count == 0, 30));
        }

        [Fact]
        public void AProfileWithATwoLetterNameIsRefusedAndNothingIsSent()
        {
            StartServer();
            StartScene();
            Assert.True(RunUntil(() => UIManager.Instance.GetVisibleScreen() is HomeScreen, 60));

            // Running this task directly brings up the profile flow without playing the tutorial
            // stages.
            TaskConfiguredManager.Instance.Execute("SecondStageFinish");
            TapDialogueAway();
            var popup = OpenedProfilePopup();
            Program.Run($"type {Profile}/NameInput Al");
            Program.Run($"tap {Profile}/Age/RightBtn");
            RunUntil(() => false, 1);
            Program.Run($"tap {Profile}/ConfirmButton");

            MessagePopup message = null;
            Assert.True(RunUntil(() => (message = UIManager.Instance.GetActivePopups().OfType<MessagePopup>().FirstOrDefault()) != null, 5));
            // The text is read from the child TextMeshProUGUI named "Message".
            Assert.Equal("Your name needs at least 3 characters.", message.GetComponentsInChildren<TMPro.TextMeshProUGUI>().First(t => t.name == "Message").text);
            Assert.True(popup.ErrorNameBackground.activeSelf);
            var player = AbstractFacade<PlayerFacade>.Instance;
            Assert.False(player.HasSetProfile());
            // The server profile has no entries, so nothing was saved for the refused name.
            Assert.Equal(0, ServerState(player.GetUserId(), player.GetUserToken())["profile"].Count);
        }

        // The model built as the README types it once its game has started.
        static void Build(string blueprint, int floorTaps, int innerTaps)
        {
            // Taps through any dialogues until the gameplay constructor is playing the named
            // blueprint. The "is var c" pattern binds a possibly null constructor before the null
            // check.
            Assert.True(RunUntil(TappingDialogues(() => GameLogic.Instance.GetGameStateGamePlay()?.Constructor is var c && c != null && c.IsPlaying
                && c.BluePrintDefinition.Id == blueprint), 60));
            TapVoxelNodes(floorTaps, innerTaps);
        }

        static void ContinueStage()
        {
            WinStagePopup popup = null;
            // Waits until the popup's "Enter" state has played to its end (normalizedTime of at
            // least 1), so the tap lands after the entry clip.
            Assert.True(RunUntil(() => (popup = UIManager.Instance.GetActivePopups().OfType<WinStagePopup>().FirstOrDefault()) != null
                && popup.PopupAnimator.GetCurrentAnimatorStateInfo(0).IsName("Enter") && popup.PopupAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1, 60));
            Program.Run("tap UIManager/Canvas/PopupsContainer/WinStagePopup/BtnBackToMain");
        }

        // The profile popup once its clips have ended: Confirm answers.
        static FillUserProfilePopup OpenedProfilePopup()
        {
            FillUserProfilePopup popup = null;
            Assert.True(RunUntil(() => (popup = UIManager.Instance.GetActivePopups().OfType<FillUserProfilePopup>().FirstOrDefault()) != null
                && popup.ConfirmButton.interactable, 30));
            // The name field opens prefilled with "Chosen One".
            Assert.Equal("Chosen One", popup.NameInput.text);
            return popup;
        }
    }
}
