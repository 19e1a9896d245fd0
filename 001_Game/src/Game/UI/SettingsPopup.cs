/*
 * Settings popup shown in the UI manager's front container. On awake it mirrors the sound volumes
 * into the FX and music toggles, wires the Facebook buttons and selects the current language. It
 * also fills the user_id template label and sends a settings-view analytics event. The toggle
 * handlers write volumes back as 1 or 0, and other handlers open the support view or external
 * policy pages.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Garvotor.UI;
using Garvotor.Utils;
using Garvotor.Sound;
using Game.Facades;
using Garvotor.Localization;
using Garvotor.Tasks;
using Game.Logic;
using Game.Metrics;
using UnityEngine.Assertions;
using Garvotor.Utils.Assets;
using Game.Localization;
using Garvotor.Game.Social.Facebook;
using Garvotor.Platform.Support.View;
using Game.Utils;

namespace Game.UI
{
    public class SettingsPopup : UIPopup
    {
        public const string POPUP_NAME = "SettingsPopup";
        
        public Toggle FxToggle;
        public Toggle MusicToggle;
        public Button LoginBtn;
        public Button LogoutBtn;
        public GameObject LoginGO;
        public GameObject LogoutGO;
        public GameObject FacebookGO;
        public LanguagesDropdown Languages;

        GameObject _musicToggleOffIcon;
        GameObject _fXToggleOffIcon;
        /// <summary>
        /// Stays false during OnPopupAwake, so the toggle handlers ignore changes made while the
        /// initial state is being set.
        /// </summary>
        bool _initialized;

        public override Transform GetContainer()
        {
            return MonoBehaviourSingleton<UIManager>.Instance.frontContainer;
        }

        protected override void OnPopupAwake()
        {
            _initialized = false;
            _musicToggleOffIcon = MusicToggle.transform.Find("SwickOff").gameObject;
            _fXToggleOffIcon = FxToggle.transform.Find("SwickOff").gameObject;

            // Setting isOn fires the toggle's change event; the _initialized guard keeps that
            // event from writing volumes or playing the press sound. The FX toggle reflects the UI
            // volume alone.
            FxToggle.isOn = MonoBehaviourSingleton<Garvotor.Sound.SoundManager>.Instance.UIVolume > 0 ? true : false;
            MusicToggle.isOn = MonoBehaviourSingleton<Garvotor.Sound.SoundManager>.Instance.MusicVolume > 0 ? true : false;

            _musicToggleOffIcon.SetActive(!MusicToggle.isOn);
            _fXToggleOffIcon.SetActive(!FxToggle.isOn);

            SetLogoutListener();
            SetLoginListener();
            SetupFacebookButtons();

            Languages.Initialize();

            _initialized = true; 

            var parameters = new Dictionary<string, object>(){{"user_id", AbstractFacade<PlayerFacade>.Instance.GetPlayer().UserId}};
            LocalizationHelper.RefreshTemplateLabels(gameObject, parameters);

            MonoBehaviourSingleton<AnalyticsManager>.Instance.SendEvent(MetricEvents.EVENT_NAV_VIEW_SETTINGS);
        }

        private void SetupFacebookButtons()
        {
            // When the feature is off, the whole Facebook group is hidden. Otherwise exactly one
            // of login or logout is shown, based on the current login state.
            if(AbstractFacade<FeatureService>.Instance.IsFeatureEnable("facebookLogin"))
            {
                bool isLoggedToFacebook = FacebookService.IsLoggedIn();
                LoginGO.gameObject.SetActive(!isLoggedToFacebook);
                LogoutGO.gameObject.SetActive(isLoggedToFacebook);
            }
            else
            {
                FacebookGO.SetActive(false);
            }
        }

        private void SetLoginListener()
        {
            LoginBtn.onClick.AddListener(OnFacebookLoginClick);
        }

        private void SetLogoutListener()
        {
            LogoutBtn.onClick.AddListener(OnFacebookLogoutClick);
        }

        public void OnToggleFx()
        {
            if (!_initialized)
            {
                return;
            }

            TaskConfiguredManager.Instance.Execute("ButtonPressed");

            // One toggle drives both FX and UI volume, switching between full and silent.
            MonoBehaviourSingleton<Garvotor.Sound.SoundManager>.Instance.FXVolume = FxToggle.isOn ? 1 : 0;
            MonoBehaviourSingleton<Garvotor.Sound.SoundManager>.Instance.UIVolume = FxToggle.isOn ? 1 : 0;

            _fXToggleOffIcon.SetActive(!FxToggle.isOn);
        }

        public void OnToggleMusic()
        {
            if (!_initialized)
            {
                return;
            }

            TaskConfiguredManager.Instance.Execute("ButtonPressed");

            MonoBehaviourSingleton<Garvotor.Sound.SoundManager>.Instance.MusicVolume = MusicToggle.isOn ? 1 : 0;

            _musicToggleOffIcon.SetActive(!MusicToggle.isOn);
        }

        public void OnSupportClick()
        {
            var host = "https://support.example/";
            var applicationName = "Valdelin";
            // Passing the version through System.Version normalizes it, and throws if
            // Application.version is not in dotted numeric form.
            var applicationVersion = new System.Version(UnityEngine.Application.version).ToString();
            var userProId = AbstractFacade<PlayerFacade>.Instance.GetUserId();
            var userProName = AbstractFacade<PlayerFacade>.Instance.GetProfile().Name;
            var typeId = "email";

            var supportView = new SupportView(host, applicationName, applicationVersion, userProId, userProName, typeId);
            supportView.Open();
        }

        private void OnFacebookLoginClick()
        {
            Debug.Log("On facebook login");

            // Only a successful login refreshes the buttons. A failure logs an error and leaves
            // them as they were.
            FacebookService.LogIn(() => {
                SetupFacebookButtons();
            }, () => {
                Debug.LogError("Error logging to facebook");
            }); 
        }

        private void OnFacebookLogoutClick()
        {
            Debug.Log("On facebook logout");

            FacebookService.LogOut();
            // Re-reads the login state right after LogOut, so the buttons swap.
            SetupFacebookButtons();
        }

        public void OnPrivacyPolicyButtonClicked()
        {
            Application.OpenURL("http://company.example/en/privacy/");
        }

        public void OnToSButtonClicked()
        {
            Application.OpenURL("http://company.example/en/terms/");
        }

        public override void OnAndroidBackKey()
        {
            ClosePopup(UIPopupResult.CANCEL);
        }
    }
}
