/*
 * Drives the base-building screen's overlay: it wires the embedded ChangeMainSceneButton, shows a
 * banner ad and toggles the inventory notification dot. The order matters. Unity's Awake registers
 * the scene-button click listeners. The owning screen then calls OnInit, which gives the button
 * its parent screen and starts the banner. Destroy undoes both. DoTransitionAndPlay is a coroutine
 * that either short-circuits through the cheat tool or shows a glitch transition before running
 * the supplied action.
 */
using System;
using System.Collections;
using Garvotor.Game.VideoAds;
using Garvotor.UI;
using Garvotor.Utils;
using Game.Facades;
using Game.Logic;
using Game.Metrics;
using Game.PlayerData;
using Game.UI.Screens.MainScreen.map.Buttons;
using UnityEngine;

namespace Game.UI
{
    public class BaseBuildingView : MonoBehaviour
    {
        public BaseBuildingScreen ParentBaseBuildingScreen;
        public GameObject InventoryNoti;
        public HomeButton HomeButton;
        public InventoryButton InventoryButton;
        public ChangeMainSceneButton ChangeMainSceneButton;

        private Assets.Scripts.Game.UI.Screens.MainScreen.map.Hypercube.HypercubeView _hypercube;
        private BannerManager _bannerManager;
        
        /// <summary>
        /// Runs before OnInit, so click listeners exist before the parent screen is known; the
        /// button's handlers null-check the parent for that reason.
        /// </summary>
        void Awake()
        {
            ChangeMainSceneButton.OnAwake();
            HomeButton.gameObject.SetActive(true);
            RefreshInventoryNotificationValue(false);
        }

        void Start()
        {
            RefreshInventoryNotificationValue(false);
        }

        /// <summary>
        /// ParentBaseBuildingScreen must already be assigned. A BannerManager component must sit on
        /// the same GameObject, because GetComponent here is not null-checked.
        /// </summary>
        public void OnInit()
        {
            ChangeMainSceneButton.Initialize(ParentBaseBuildingScreen);
            _bannerManager = gameObject.GetComponent<BannerManager>();
            // The placement string is passed exactly as written.
            _bannerManager.SetBannerPlacement("banner{platform}");
            Debug.Log("Basebuilding screen show banner 1");
            _bannerManager.ShowBanner();
            Debug.Log("Basebuilding screen show banner 2");
        }
        
        /// <summary>
        /// With AutoComplete on, the hypercube tap and player-state check run at once and `play` is
        /// never invoked. Otherwise the sequence is: wait one frame-end, block input with the
        /// loader, show GlitchScreen2, wait its minimum time, then invoke `play`.
        /// </summary>
        public IEnumerator DoTransitionAndPlay(Action play)
        {
            if (CheatTool.Instance.AutoComplete)
            {
                ParentBaseBuildingScreen.OnTapHypercube();
                AbstractFacade<PlayerFacade>.Instance.CheckPlayerState();
                yield return null;
            }
            else
            {
                yield return new WaitForEndOfFrame();
                ParentBaseBuildingScreen.LoaderBlockGo.SetActive(true);
                MonoBehaviourSingleton<UIManager>.Instance.ShowScreen("GlitchScreen2", new GlitchScreen2Parameters());
                yield return new WaitForSeconds(GlitchScreen2.MIN_TIME);
                play();
            }
        }

        /// <summary>
        /// Visibility comes solely from the player's collections reporting unseen changes.
        /// </summary>
        public void RefreshInventoryNotificationValue(bool force)
        {
            InventoryNoti.SetActive(Game.PlayerData.Player.Instance.Collections.MustShowChangesNoti());
        }

        public void PauseNotifications()
        {
            InventoryNoti.SetActive(false);
        }

        /// <summary>
        /// The banner is hidden only when the parent allows the map button; otherwise HideBanner is
        /// not called here.
        /// </summary>
        public void Destroy()
        {
            ChangeMainSceneButton.OnDestroy();
            if (ParentBaseBuildingScreen.CanShowMapButton)
            {
                _bannerManager.HideBanner();
            }
        }
    }
}
