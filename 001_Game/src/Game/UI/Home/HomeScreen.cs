/*
 * Sets up the home screen. OnInit shows a banner and builds the carousel from the map's islands,
 * with a hypercube entry placed right after the last unlocked island. The carousel is centered on
 * the requested island, or on the last unlocked one. OnInit then sets up the base button, shop
 * button and main HUD, and registers for completed-collection notifications. If ads are pending,
 * it requests a video reward. The completed-collection popup gets callbacks that go through
 * ChallengeNavigationService and come back here through ShowHome or go on to base building.
 * Closing hides the banner, and the Android back key asks before quitting.
 */
using Garvotor.Game.UI.Popups.UnlockedCollectionPopup;
using Garvotor.Utils;
using Garvotor.UI;
using Garvotor.Game.VideoAds;
using UnityEngine;
using UnityEngine.UI;
using Game.Logic;
using Game.UI.Screens.MainScreen.map.Buttons;
using System;
using Game.Utils;
using Game.Utils.Collections;
using Garvotor.Utils.Assets;
using System.Collections.Generic;
using Game.Facades;
using System.Linq;
using Garvotor;
using Game.Data.Player.Collections;
using Game.PlayerData;

namespace Game.UI.Home
{
    public class HomeScreen : UIScreen
    {
        public static string SCREEN_NAME = "HomeScreen";
        /// <summary>
        /// Placement passed to RequestVideoReward when pending ads exist at startup.
        /// </summary>
        public const string VIDEO_REWARD_PLACEMENT_PENDING = "NoMoreTime";

        public Transform MainHUDContainer;
        public HomeCarouselScroll Carousel;
        public BaseButton baseButton;
        public Button ShopButton;

        private AdsManager _adsManager;
        private CompletedCollectionListener _completedCollectionListener;
        private ChallengeNavigationService _challengeNavigationService;
        private BannerManager _bannerManager;

        protected override void OnInit(UIBaseParameters parameters)
        {
            _adsManager = GameInstances.adsManager;
            _bannerManager = gameObject.GetComponent<Garvotor.Game.VideoAds.BannerManager>();
            _bannerManager.SetBannerPlacement("banner{platform}");
            _bannerManager.ShowBanner();

            // Without HomeScreenParameters, the carousel centers on the last unlocked island.
            HomeScreenParameters screenParams = (parameters as HomeScreenParameters) ?? new HomeScreenParameters(GetLastUnlockedIsland());
            base.OnInit(screenParams);
            // Each island becomes an identifier of type "island", in the order the map facade
            // returns them.
            List<CarouselItemIdentifier> islands =  Islands().Select(island => island.Id).Select(i => new CarouselItemIdentifier(i, "island")).ToList();
            int index = GetHypercubePosition(islands);
            // Example: with islands A, B, C and B the last unlocked, B is at index 1 and the
            // hypercube goes in at 2, giving A, B, hypercube, C. If the last island is unlocked,
            // the hypercube goes at the end.
            islands.Insert(index, new CarouselItemIdentifier("hypercube", "hypercube"));
            // First throws if CenterIsland matches no id in the list, so the requested island must
            // exist on the map.
            Carousel.Init(islands, islands.First(i => i.Id.Equals(screenParams.CenterIsland)));
            baseButton.Init();

            InitShopButton();
            InstantiateMainHUD();
            base.OnInit(parameters);

            _completedCollectionListener = GameInstances.completedCollectionListener;
            _challengeNavigationService = new ChallengeNavigationService();

            // Registers ShowCompletedCollectionPopUp to run with the collection id when a
            // collection is completed.
            _completedCollectionListener.OnCollectionCompleted(CompletedCollectionFeature.ShowCompletedCollectionPopUp, ShowCompletedCollectionPopUp);

            if (HasPendingVideo())
            {
                _adsManager.RequestVideoReward(VIDEO_REWARD_PLACEMENT_PENDING);
            }
        }

        static string GetLastUnlockedIsland() 
        { 
			// Last throws if there are no islands or every island is locked.
			return Islands().Last(island => !island.IsLocked).Id;
		}

        static int GetHypercubePosition(List<CarouselItemIdentifier> islandNames)
        {
            return NextIslandIndex(islandNames, GetLastUnlockedIsland());
        }
        private static int NextIslandIndex(List<CarouselItemIdentifier> islandNames, string island)
        {
            // Returns the position one past the named island, which is where the hypercube is
            // inserted.
            return islandNames.IndexOf(i => i.Id.Equals(island)) + 1;
        }

        void InitShopButton()
        {
            ShopButton.onClick.AddListener(ShowShop);
        }

        void InstantiateMainHUD()
        {
            Instantiate(AssetsManager.LoadPrefab("Prefabs/Common/MainHUD"), MainHUDContainer);
        }

        private void ShowHome()
        {
            MonoBehaviourSingleton<UIManager>.Instance.ShowScreen(SCREEN_NAME);
        }

        void OnBuildShiny(string blueprintId, string collectionId)
        {
            // ShowHome is passed so the flow can return to this screen afterwards.
            _challengeNavigationService.PlayShinyLevel(blueprintId, collectionId, ShowHome, GameState.Home);
        }

        void OnPreviewModel(string blueprintId, int blueprintVersion, string popupName, List<PreviewItemData> blueprintsList)
        {
            _challengeNavigationService.PreviewModel(blueprintId, blueprintVersion, popupName, blueprintsList, ShowHome, GoToBase);
        }

        void OnPreviewShinyModel(string blueprintId, string collectionId, string popupName)
        {
            // Shiny previews always use blueprint version 1 and no blueprint list; collectionId is
            // not passed on.
            _challengeNavigationService.PreviewModel(blueprintId, 1, popupName, null, ShowHome, GoToBase);
        }

        void GoToBase(string item)
        {
            // Switches to base building with a loader, passing only the item and leaving the first
            // two parameters null.
            MonoBehaviourSingleton<GameLogic>.Instance.SwitchToStateWithLoader(GameState.BaseBuilding, new GameStateMainParameters(null, null, item));
        }


        void ShowCompletedCollectionPopUp(string collectionId)
        {
            CompletedCollectionPopupParameters popupParams = new CompletedCollectionPopupParameters()
            {
                CollectionId = collectionId,
                onBuildShiny = OnBuildShiny,
                onPreviewInventoryModel = OnPreviewModel,
                onPreviewShinyModel = OnPreviewShinyModel
            };

            MonoBehaviourSingleton<UIManager>.Instance.ShowPopup("CompletedCollectionPopup", popupParams);
        }

        static IEnumerable<Island> Islands()
        {
	        return AbstractFacade<MapFacade>.Instance.GetIslands();
        }

        void ShowShop()
        {
            MonoBehaviourSingleton<UIManager>.Instance.ShowPopup("ShopPopup");
        }

        static bool HasPendingVideo()
        {
            return GameInstances.pendingAdsService.HasPendingAds();
        }

        public void SetCarouselEnabled(bool enable)
        {
            Carousel.SetEnabled(enable);
        }

        protected override void OnClosing()
        {
            _bannerManager.HideBanner();
            base.OnClosing();
        }

		public override void OnAndroidBackKey()
		{
            ShowApplicationQuit();
		}

        void ShowApplicationQuit()
        {
            string leftText = "BACK";
            string rightText = "CONFIRM_EXIT";

            // Only the OK result quits the application; any other result does nothing here.
            ConfirmationPopup.Show(leftText, rightText, (popup, res) =>
            {
                if (res == UIPopupResult.OK)
                {
                    Application.Quit();
                }
            });
        }
    }
}
