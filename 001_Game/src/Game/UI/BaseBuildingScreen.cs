/*
 * Drives the base-building screen. OnInit takes the MainScreenActions from the parameters, links
 * and initialises the view, loads the main HUD prefab and subscribes to player and inventory
 * events. OnClose removes those subscriptions and destroys the view. Navigation buttons, hypercube
 * taps, edit cancel and the Android back key are all passed to the stored MainScreenActions, so
 * OnInit must run before any of them. SetMode switches which buttons are visible between idle and
 * editing.
 */
using System;
using System.Linq;
using Garvotor.Tasks;
using Garvotor.UI;
using Garvotor.UI.Events;
using Garvotor.Utils;
using Garvotor.Utils.Assets;
using Game.Api;
using Game.Facades;
using Game.Logic;
using Game.PlayerData;
using Game.Utils;
using Game.Utils.Infrastructure;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;

namespace Game.UI
{
    /// <summary>
    /// Main screen.
    /// </summary>
    public class BaseBuildingScreen : UIScreen
    {
        public const string SCREEN_NAME = "BaseBuildingScreen";

        public BaseBuildingView BaseBuildingView;

        public GameObject LoaderBlockGo;

        public Transform MainHudContainer;

        public Button CancelButton;

      
        [HideInInspector]
        public bool IsMapScrolling = false;
        

        private MainScreenActions _mainScreenActions;
        private MainScreenMode _mode;
        private bool _forceScrollEnabled = true;
        public event EventHandler<ShowScreenEventArgs> OnShowSubScreen;

        private InventoryFacade InventoryFacade
        {
            get { return AbstractFacade<InventoryFacade>.Instance; }
        }
        
        protected override void OnInit(UIBaseParameters parameters)
        {
            // A parameters object of any other type makes this cast throw. A null one gets through
            // the cast and then fails when MainScreenActions is read.
            var actualParameters = (MainScreenParameters) parameters;
            _mainScreenActions = actualParameters.MainScreenActions;
            MonoBehaviourSingleton<UIManager>.Instance.GetComponentInChildren<HUDVersion>().UpdateValues();
            CreateScreenTabs();
            // Paired with the unsubscription in OnClose, so events raised after the screen closes
            // do not call into it.
            Player.Instance.RandomChallengeReceived += OnRandomChallengeReceived;
            LoaderBlockGo.SetActive(false);
            // The Mode setter only stores the value. Unlike SetMode, it does not change which
            // buttons are shown.
            Mode = MainScreenMode.IDLE;
            InventoryFacade.AddOnHypercubeItemsChangedListener(RefreshMapInventoryNotification);
            InstantiateMainHUD();
            BaseBuildingView.OnInit();

            CancelButton.onClick.AddListener(OnCancelEditionButtonClick);
            // The base initialisation runs last, after all screen-specific setup is done.
            base.OnInit(parameters);
        }

        private void InstantiateMainHUD()
        {
           GameObject mainhudPrefab = AssetsManager.LoadPrefab("Prefabs/Common/MainHUD");
           Instantiate(mainhudPrefab, MainHudContainer); 
        }

        private void CreateScreenTabs()
        {
            // Gives the view a back reference to this screen.
            BaseBuildingView.ParentBaseBuildingScreen = this;
        }

        protected override void OnButtonPress(string btnName)
        {
            Debug.LogFormat("Button {0} pressed", btnName);
            
            string eventName = string.Empty;
            
            // "ButtonRandom" raises the "ButtonRandomPressed" task event. Every other button name
            // raises the generic "ButtonPressed" event.
            switch (btnName)
            {
                case "ButtonRandom":
                    eventName = "ButtonRandomPressed";
                    break;
                default:
                    eventName = "ButtonPressed";
                    break;
            }

            // The task is executed with empty parameters, so handlers get no button information
            // beyond the event name.
            TaskParams parameter = new TaskParams();
            TaskConfiguredManager.Instance.Execute(eventName, parameter);
        }

        public void OpenInventory()
        {
            MonoBehaviourSingleton<UIManager>.Instance.ShowPopup("InventoryPopup",
                new InventoryPopUpParamenters(InventorySelectionState.NONE), UIPopupShowMode.SHOW_IMMEDIATELY);

            // Triggers are checked after the popup has been requested with immediate show mode.
            AbstractFacade<TriggersFacade>.Instance.CheckTriggers();
        }

        private void OnCancelEditionButtonClick()
        {
            _mainScreenActions.OnTapEditionCancel();
        }
        
        public void OnMapButtonClick()
        {
            _mainScreenActions.ChangeMainState(GameState.Map);
        }
        
        public void OnBaseButtonClick()
        {
            _mainScreenActions.ChangeMainState(GameState.BaseBuilding);
        }

        public void RefreshMapInventoryNotification()
        {
            BaseBuildingView.RefreshInventoryNotificationValue(true);
        }

        public void PauseNotifications()
        {
            BaseBuildingView.PauseNotifications();
        }

        private void OnRandomChallengeReceived(object sender, EventArgs args)
        {
        }

        public MainScreenMode Mode
        {
            get { return _mode; }
            set { _mode = value; }
        }

        public bool CanShowMapButton
        {
            get { return _mainScreenActions.CanShowMapButton; }
        }

        public bool CanShowBaseButton
        {
            get { return _mainScreenActions.CanShowBaseButton; }
        }

        public bool IsMapActive
        {
            // Simply the inverse of IsInventoryOpen: true whenever no inventory popup is active.
            get { return !IsInventoryOpen; }
        }

        public bool IsInventoryOpen
        {
            get
            {
                // Matches on the exact runtime type, so a subclass of InventoryPopup would not
                // count as open.
                return
                    MonoBehaviourSingleton<UIManager>.Instance.GetActivePopups()
                        .Any(popUp => popUp.GetType() == typeof (InventoryPopup));
            }
        }

        protected override void OnClose()
        {
            Player.Instance.RandomChallengeReceived -= OnRandomChallengeReceived;
            InventoryFacade.RemoveOnHypercubeItemsChangedListener(RefreshMapInventoryNotification);
            // Stops this screen's coroutines before the view is destroyed.
            StopAllCoroutines();
            BaseBuildingView.Destroy();
        }

        public bool GetSlideViewEnabled()
        {
            // Only reports the stored flag, which starts as true and changes only through
            // SetSlideViewEnabled.
            return _forceScrollEnabled;
        }

        public void SetSlideViewEnabled(bool enable)
        {
            _forceScrollEnabled = enable;
        }

        public override void OnAndroidBackKey()
        {
            // While editing, back cancels the edit. Otherwise it asks whether to quit the
            // application.
            if (_mode == MainScreenMode.EDITING)
            {
                OnCancelEditionButtonClick();
            }
            else
            {
                ShowApplicationQuit();
            }
        }

        private void ShowApplicationQuit()
        {
            string title = "BACK";
            string body = "CONFIRM_EXIT";
            ConfirmationPopup.Show(title, body, (popup, res) =>
            {
                // The application quits only on OK. Any other result just closes the popup.
                if (res == UIPopupResult.OK)
                {
                    Application.Quit();
                }
            });
        }

        public void OnTapHypercube()
        {
            _mainScreenActions.OnTapHypercube();
        }

        /// <summary>
        /// EDITING hides the home and inventory buttons and shows the cancel button. IDLE does the
        /// opposite.
        /// </summary>
        public void SetMode(MainScreenMode mode)
        {
            _mode = mode;
            BaseBuildingView.HomeButton.gameObject.SetActive(mode != MainScreenMode.EDITING);
            BaseBuildingView.InventoryButton.gameObject.SetActive(mode != MainScreenMode.EDITING);
            CancelButton.gameObject.SetActive(mode == MainScreenMode.EDITING);
        }

        public enum MainScreenMode
        {
            IDLE = 0,
            EDITING = 1
        }
    }
}
