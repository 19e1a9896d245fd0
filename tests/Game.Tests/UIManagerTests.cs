/*
 * Tests the UI manager's popups and screens. The constructor records each popup name from
 * OnShowPopup in the order they open, and Record builds close callbacks that log
 * "tag:name:result", so tests can compare whole sequences. Popups are opened through their static
 * Show helpers or through ShowPopup with a show mode, then closed by buttons, the Back key or
 * CloseAllPopups. Frames are stepped or advanced so that close animations and destruction can
 * finish. The screen tests cover stacking versus replacing, finding buttons and groups by name,
 * and the counted wait blocker.
 */
using System.Collections.Generic;
using Game.UI;
using Garvotor.UI;
using Garvotor.Utils;
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;
using Xunit;

namespace Game.Tests
{
    public class UIManagerTests : EngineTest
    {
        readonly UIManager manager;
        readonly List<string> closed = new List<string>();
        readonly List<string> shown = new List<string>();

        public UIManagerTests()
        {
            manager = MonoBehaviourSingleton<UIManager>.Instance;
            manager.OnShowPopup += (sender, args) => shown.Add(args.PopupName);
        }

        UIPopup.OnPopupClosedDelegate Record(string tag)
        {
            return (popup, result) => closed.Add(tag + ":" + popup.name + ":" + result);
        }

        /// <summary>
        /// The most recently opened popup, read from the end of the active list. It throws when no
        /// popup is open.
        /// </summary>
        UIPopup Top => manager.GetActivePopups()[manager.OpenenedPopupsCount - 1];

        [Fact]
        public void PopupOpensFromItsViewAndItsButtonsCloseItWithTheirResult()
        {
            LockedIslandInfoPopup.Show(3, Record("map"));
            var popup = Top;

            Assert.Equal("LockedIslandInfoPopup", popup.name);
            Assert.Same(manager.PopupsContainer, popup.transform.parent);
            Assert.Equal(new[] { "LockedIslandInfoPopup" }, shown);
            Assert.True(popup.HasButton("close"));
            Assert.False(popup.HasButton("CancelButton"));

            // Two clicks still give one close callback. It arrives only after frames run, not
            // during the click.
            popup.OkButton.onClick.Invoke();
            popup.OkButton.onClick.Invoke();
            Assert.Empty(closed);
            Assert.True(Engine.RunUntil(() => closed.Count > 0, 1f));
            // One more step lets the destroy complete, so the popup then compares equal to null
            // through Unity's overloaded ==.
            Engine.Step();

            Assert.Equal(new[] { "map:LockedIslandInfoPopup:OK" }, closed);
            Assert.False(manager.AnyPopupActive);
            Assert.True(popup == null);
        }

        [Fact]
        public void BackKeyGoesToTheTopPopupOnlyAndCancelsIt()
        {
            LockedIslandInfoPopup.Show(3, Record("first"));
            HelpPopup.Show(Record("help"));
            Assert.Equal(2, manager.OpenenedPopupsCount);

            // Escape reaches only the top HelpPopup, which closes with CANCEL. The two steps let
            // that close finish while the first popup stays open on top.
            Engine.PressKey(KeyCode.Escape);
            Engine.Step();
            Engine.Step();

            Assert.Equal(new[] { "help:HelpPopup:CANCEL" }, closed);
            Assert.Equal("LockedIslandInfoPopup", Top.name);
        }

        [Fact]
        public void LevelUpPopupClosesWhenItsClipRaisesFinishAtItsEnd()
        {
            Engine.ResourcesPath = System.IO.Path.Combine(System.AppContext.BaseDirectory, "Resources");
            var popup = manager.ShowPopup("LevelUpPopup", null, Record("level"));

            // The popup is still open at 1.9 s. Within the next 0.2 s its clip's finish event
            // starts the close, and the callback reports CLOSED.
            Engine.Advance(1.9f);
            Assert.False(popup.IsClosing);
            Assert.True(Engine.RunUntil(() => popup.IsClosing, 0.2f));
            Assert.True(Engine.RunUntil(() => closed.Count > 0, 1f));
            Assert.Equal(new[] { "level:LevelUpPopup:CLOSED" }, closed);
        }

        [Fact]
        public void QueuedPopupWaitsUntilTheOpenOnesCloseAndThenOpensInOrder()
        {
            HelpPopup.Show(Record("help"));
            // While a popup is open, the queued calls return null and nothing more opens.
            Assert.Null(manager.ShowPopup("CancelGameConfirmationPopup", new UIPopupParameters { popupClosedCallback = Record("first") }, UIPopupShowMode.SHOW_ONLY_AFTER_PREVIOUS_CLOSE));
            Assert.Null(manager.ShowPopup("LockedIslandInfoPopup", null, Record("second"), UIPopupShowMode.SHOW_ONLY_AFTER_PREVIOUS_CLOSE));
            Assert.Equal(1, manager.OpenenedPopupsCount);

            // Closing HelpPopup opens the first queued popup during the same call, so one popup is
            // still open.
            Top.ClosePopup(UIPopupResult.OK);
            Assert.Equal("CancelGameConfirmationPopup", Top.name);
            Assert.Equal(1, manager.OpenenedPopupsCount);

            // Closing it with Close reports CLOSED, after which the second queued popup opens.
            // Shown lists all three in that order.
            Top.Close();
            Assert.True(Engine.RunUntil(() => closed.Count == 2, 1f));
            Assert.Equal("LockedIslandInfoPopup", Top.name);
            Assert.Equal(new[] { "help:HelpPopup:OK", "first:CancelGameConfirmationPopup:CLOSED" }, closed);
            Assert.Equal(new[] { "HelpPopup", "CancelGameConfirmationPopup", "LockedIslandInfoPopup" }, shown);
        }

        [Fact]
        public void CloseAllPopupsClosesTheOpenOnesAndDropsTheQueue()
        {
            HelpPopup.Show(Record("help"));
            CancelGameConfirmationPopup.Show(Record("cancel"));
            manager.ShowPopup("LockedIslandInfoPopup", null, Record("queued"), UIPopupShowMode.SHOW_ONLY_AFTER_PREVIOUS_CLOSE);

            // Both open popups close with CLOSED. The queued popup never opens, since it has no
            // close entry and nothing stays active.
            manager.CloseAllPopups();
            Engine.Advance(1f);

            Assert.Equal(new[] { "help:HelpPopup:CLOSED", "cancel:CancelGameConfirmationPopup:CLOSED" }, closed);
            Assert.False(manager.AnyPopupActive);
        }

        [Fact]
        public void ClosingOthersAndHidingOthersModes()
        {
            HelpPopup.Show(Record("help"));
            // CLOSE_OTHERS closes HelpPopup at once, before any frame runs.
            var confirmation = manager.ShowPopup("CancelGameConfirmationPopup", null, Record("cancel"), UIPopupShowMode.CLOSE_OTHERS);
            Assert.Equal(new[] { "help:HelpPopup:CLOSED" }, closed);

            // HIDE_OTHERS deactivates the confirmation but keeps it counted. Closing the new popup
            // activates the confirmation again.
            var locked = manager.ShowPopup("LockedIslandInfoPopup", new UIPopupParameters(), UIPopupShowMode.HIDE_OTHERS);
            Assert.False(confirmation.gameObject.activeSelf);
            Assert.Equal(2, manager.OpenenedPopupsCount);

            locked.ClosePopup(UIPopupResult.CANCEL);
            Assert.True(Engine.RunUntil(() => manager.OpenenedPopupsCount == 1, 1f));
            Assert.True(confirmation.gameObject.activeSelf);
        }

        [Fact]
        public void MissingViewOpensNothingAndDestroyedPopupsStopCounting()
        {
            // An unknown view opens nothing and raises no OnShowPopup.
            Assert.Null(manager.ShowPopup("NoSuchPopup"));
            Assert.False(manager.AnyPopupActive);
            Assert.Empty(shown);

            HelpPopup.Show();
            // A popup destroyed directly stops counting as active after one step.
            Object.Destroy(Top.gameObject);
            Engine.Step();
            Assert.False(manager.AnyPopupActive);
        }

        [Fact]
        public void StackedScreenHidesTheOneBelowUntilItClosesAndReplaceClosesAll()
        {
            // Screens are placed under frontContainer. A stacked screen hides the one below it,
            // which stays listed as active and is shown again when the stacked one closes.
            var loader = manager.ShowScreen(LoaderScreen.SCREEN_NAME);
            Assert.Same(manager.frontContainer, loader.transform.parent);
            var glitch = manager.ShowScreen("GlitchLoader", UIScreenShowMode.STACK);

            Assert.Same(glitch, manager.GetVisibleScreen());
            Assert.Same(loader, manager.GetActiveScreen<LoaderScreen>(LoaderScreen.SCREEN_NAME));
            Assert.False(loader.gameObject.activeSelf);

            glitch.Close();
            Assert.Same(loader, manager.GetVisibleScreen());
            Assert.True(loader.gameObject.activeSelf);

            manager.ShowScreen("GlitchLoader", UIScreenShowMode.STACK);
            // Showing without STACK replaces every screen, so the loader can no longer be found.
            // After one step, only one LoaderScreen is left under the container.
            var replacing = manager.ShowScreen("GlitchLoader");
            Assert.Null(manager.GetActiveScreen(LoaderScreen.SCREEN_NAME));
            Assert.Same(replacing, manager.GetVisibleScreen());
            Engine.Step();
            Assert.Single(manager.frontContainer.GetComponentsInChildren<LoaderScreen>(true));
        }

        [Fact]
        public void ScreenButtonsAndGroupsAreAddressedByName()
        {
            var screen = manager.ShowScreen(LoaderScreen.SCREEN_NAME);

            // The "map" key reaches the child named MapButton, and "hud" reaches a named group.
            screen.SetButtonInteractable("map", false);
            screen.SetGroupVisible("hud", false);

            Assert.False(screen.transform.Find("MapButton").GetComponent<Button>().interactable);
            Assert.False(screen.GetGroups("hud")[0].IsVisible());
            // An unknown group name returns null, not an empty list.
            Assert.Null(screen.GetGroups("none"));
        }

        [Fact]
        public void WaitBlockerStaysUntilEveryRequestIsHidden()
        {
            // Shows are counted, so two shows need two hides before the blocker disappears.
            manager.ShowWaitBlocker();
            manager.ShowWaitBlocker();
            manager.HideWaitBlocker();
            Assert.True(manager.waitBlocker.activeSelf);

            manager.HideWaitBlocker();
            manager.HideWaitBlocker();
            Assert.False(manager.waitBlocker.activeSelf);

            manager.ShowWaitBlocker();
            // Setting visibility to false hides the blocker even right after a show.
            manager.SetWaitBlockerVisibility(false);
            Assert.False(manager.waitBlocker.activeSelf);
        }
    }
}
