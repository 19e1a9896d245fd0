/*
 * Lists newsfeed cards in a popup, newest first. Show reads the current cards from the feed
 * manager singleton and passes them in through the parameters class. On init, each card is given a
 * prefab cell chosen by its card type, the cell's view is set up, and the card is marked as
 * viewed. Only after every card has been marked does the popup refresh the unread count and send
 * its display analytics.
 */
using Garvotor.UI;
using Garvotor.Utils.Assets;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Game.Appboy.Model;
using Game.Metrics;

namespace Game.UI
{
    public class NewsfeedsPopup : UIPopup
    {
        public const string POPUP_NAME = "NewsfeedsPopup";

        public Transform content;

        /// <summary>
        /// Carries the card list from Show to OnPopupInit; the list is stored by reference and is
        /// not copied here.
        /// </summary>
        public class NewsfeedsPopupParameters : UIPopupParameters
        {
            public NewsfeedsPopupParameters(List<NewsfeedCard> newsfeeds)
            {
                Newsfeeds = newsfeeds;
            }

            public List<NewsfeedCard> Newsfeeds { get; private set; }
        }

        public override Transform GetContainer()
        {
            // The popup is parented to the UI manager's front container rather than the default
            // one.
            return Garvotor.Utils.MonoBehaviourSingleton<UIManager>.Instance.frontContainer;
        }

        protected override void OnPopupInit(UIPopupParameters parameters)
        {
            base.OnPopupInit(parameters);

            var newsfeedsPopupParameters = parameters as NewsfeedsPopupParameters;
            // The sort returns a new list, so the manager's own list keeps its order.
            var newsfeeds = SortByCreationDate(newsfeedsPopupParameters.Newsfeeds);
            newsfeeds.ForEach(ShowNewsfeed);

            // Runs after the loop, so every card shown has already been registered as viewed when
            // unreads are recounted.
            Garvotor.Utils.MonoBehaviourSingleton<AppboyManager>.Instance.UpdateUnreads();
            RegisterAnalytics();
        }

        void ShowNewsfeed(NewsfeedCard newsfeed)
        {
            CreateNewsfeedView(newsfeed);
            Garvotor.Utils.MonoBehaviourSingleton<AppboyManager>.Instance.RegisterNewsfeedViewed(newsfeed);
        }

        void CreateNewsfeedView(NewsfeedCard newsfeed)
        {
            // The path is built from the card type. For example, a type member named X loads
            // "Prefabs/Popups/News/XCard".
            var prefab = AssetsManager.LoadPrefab("Prefabs/Popups/News/" + GetPrefabName(newsfeed.Type));
            var cell = Instantiate(prefab, content);
            // Resets the scale so the cell keeps unit scale under the content transform.
            cell.transform.localScale = Vector3.one;

            var newsfeedView = cell.GetComponent<NewsfeedView>();
            newsfeedView.Setup(newsfeed);
        }

        public override void OnAndroidBackKey()
        {
            ClosePopup(UIPopupResult.CANCEL);
        }

        static string GetPrefabName(CardType type)
        {
            // Concatenation turns the enum value into its member name.
            return type + "Card";
        }

        static void RegisterAnalytics()
        {
            Garvotor.Utils.MonoBehaviourSingleton<AppboyManager>.Instance.RegisterFeedDisplayed();
            Garvotor.Utils.MonoBehaviourSingleton<AnalyticsManager>.Instance.SendEvent(MetricEvents.EVENT_NAV_VIEW_NEWSFEEDS);
        }

        static List<NewsfeedCard> SortByCreationDate(IEnumerable<NewsfeedCard> newsfeeds)
        {
            // OrderByDescending is stable, so cards with the same creation date keep their input
            // order.
            return newsfeeds.OrderByDescending(newsfeed => newsfeed.CreationDate).ToList();
        }

        public static UIPopup Show(UIPopup.OnPopupClosedDelegate popupClosedCallback = null)
        {
            var newsfeeds = Garvotor.Utils.MonoBehaviourSingleton<AppboyManager>.Instance.Newsfeeds;
            return Garvotor.Utils.MonoBehaviourSingleton<UIManager>.Instance.ShowPopup(POPUP_NAME, new NewsfeedsPopup.NewsfeedsPopupParameters(newsfeeds), popupClosedCallback, UIPopupShowMode.SHOW_IMMEDIATELY);
        }
    }
}
