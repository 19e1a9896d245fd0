/*
 * In-game HUD screen. It wires the camera reset and pause buttons to callbacks from
 * GamePlayScreenParameters, creates a story or default timer, shows a banner, and loads screen
 * modules from prefabs by name. OnInit creates GameTimer and ScreenModules and finds the
 * BannerManager, so the timer, module and banner methods depend on it having run. Pausing goes
 * from the button or the Android back key through OnPauseGameClick, which calls the pause callback
 * and pauses the timer, and then to the popup; the popup's resume callback reverses both. Rules in
 * the RulesManager decide which buttons appear.
 */
using System;
using System.Collections.Generic;
using Garvotor.Game.UI.Popups.PauseGamePopup;
using Garvotor.Game.VideoAds;
using Garvotor.Localization;
using Garvotor.Tweening;
using Garvotor.UI;
using Garvotor.Utils.Assets;
using Game.Data.Player.Collections;
using Game.Facades;
using Game.GameData;
using Game.Logic.Gameplay.GameModes;
using Game.Logic.Gameplay.GameRules;
using Game.Logic.Gameplay.Menu;
using Game.PowerUp.Domain;
using Game.PowerUp.Presentation;
using Game.Utils;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;
using String = System.String;

namespace Game.UI
{
    public class GameplayScreen : UIScreen
    {
        public const string SCREEN_NAME = "GameplayScreen";

        public Button CamResetButton;
        public Button PauseGameButton;
        public Transform RushModeContainer;
        public Transform CollectionBadgeHolder;
        public VoxelColorsMenu VoxelColorsMenu;
        public GameObject GameModeTitleGO;
        public GameObject CollectionInfo;
        public TextMeshProUGUI CollectionName;
        public GameObject AdHolder;

        public PowerUpsView PowerUpsView;

        public GameplayTimer DefaultGameplayTimer;
        public GameplayTimer StoryGameplayTimer;
        public GameObject TimerContainer;

        /// <summary>
        /// Null until OnInit instantiates it; only HideGameInfoUi and SetAlertVisible check for
        /// null.
        /// </summary>
        private GameplayTimer GameTimer;
        private bool _shouldShowResetCameraButton;
        private bool _shouldShowPauseGameButton;

        Transform ModulesContainer;
        public Dictionary<String, IScreenModule> ScreenModules;
        Action _onCamReset { get; set; }
        Action _onPauseGame { get; set; }
        Action _onResumeGame { get; set; }

        private BannerManager _bannerManager;

        /// <summary>
        /// This default instance stays in place for the tutorial mode; other modes replace it in
        /// SetupPauseGamePopup.
        /// </summary>
        PauseGamePopupParameters _pauseGamePopupParameters = new PauseGamePopupParameters();

        protected override void OnAwake()
        {
            CamResetButton.onClick.AddListener(OnCamResetClick);
            PauseGameButton.onClick.AddListener(OnPauseGameClick);

            HideHudButtons();
            // If GameTimer has not been created yet, the null check inside makes this call do
            // nothing.
            HideGameInfoUi(false);
            GameModeTitleGO.SetActive(false);
        }
        protected override void OnInit(UIBaseParameters parameters)
        {
            base.OnInit(parameters);

            // The cast throws if the screen was opened with another parameter type.
            var screenParameters = (GamePlayScreenParameters) parameters;

            _onCamReset = screenParameters.OnCamReset;
            _onPauseGame = screenParameters.OnPauseGame;
            _onResumeGame = screenParameters.OnResumeGame;
            
            ScreenModules = new Dictionary<String, IScreenModule>();
            // The reset camera button is allowed only when no DisableResetCameraRule is active.
            if (screenParameters.RulesManager.GetRuleByType<DisableResetCameraRule>() == null)
            {
                _shouldShowResetCameraButton = true;
            }
            SetupPauseGamePopup(screenParameters);
            GameTimer = InstantiateGameTimer(screenParameters.ModelType);
            // The timer decides its own visibility from the mode it is given here.
            GameTimer.Initialize(screenParameters.ModelType, screenParameters.GameplayData);
            _bannerManager = gameObject.GetComponent<BannerManager>();
            _bannerManager.SetBannerPlacement("banner{platform}");
            
            Debug.Log("Gameplay screen show banner 1");
            _bannerManager.ShowBanner();
            Debug.Log("Gameplay screen show banner 2");
        }

        private void SetupPauseGamePopup(GamePlayScreenParameters screenParameters)
        {
            // The pause button and popup are disabled in the tutorial mode.
            _shouldShowPauseGameButton = !(screenParameters.ModelType == ChallengeDefinition.GameMode.TUTORIAL);

            if (_shouldShowPauseGameButton)
            {
                _pauseGamePopupParameters = new PauseGamePopupParameters
                {
                    OnResetGame = screenParameters.OnBomb,
                    OnExitGame = screenParameters.OnBack,
                    OnResumeGame = ResumeGame,
                    ShouldShowResetGameButton = (screenParameters.RulesManager.GetRuleByType<DisableBombRule>()) == null,
                    ShouldShowExitGameButton = (screenParameters.RulesManager.GetRuleByType<DisableCancelRule>()) == null
                };
            }
        }

        private GameplayTimer InstantiateGameTimer(ChallengeDefinition.GameMode screenParametersModelType)
        {
            // The story mode gets the story timer prefab, and every other mode gets the default
            // one; both are parented to TimerContainer.
            return screenParametersModelType.Equals(ChallengeDefinition.GameMode.STORY)
                ? Instantiate(StoryGameplayTimer, TimerContainer.transform)
                : Instantiate<GameplayTimer>(DefaultGameplayTimer, TimerContainer.transform);
        }

        public void ShowGameMode(GameModeControllerBase gameMode, Action onTitleEnds)
        {
            var parameters = new Dictionary<string, object>
            {
                { "mode", gameMode.GameMechanicName }
            };
            // Fills the "mode" template parameter in the title's labels with the mechanic name.
            LocalizationHelper.RefreshTemplateLabels(GameModeTitleGO, parameters);

            GameModeTitleGO.SetActive(true);
            // The title grows with a duration of 1; the second tween waits a delay of 1, then
            // shrinks it to zero, hides it and calls onTitleEnds.
            TweenScale.Begin(GameModeTitleGO, 1, Vector3.one).SetPlayMethod(Tweener.Method.BounceIn);
            TweenScale.Begin(GameModeTitleGO, 1, Vector3.zero).SetDelay(1).SetPlayMethod(Tweener.Method.BounceIn).SetOnFinished(() =>
            {
                GameModeTitleGO.SetActive(false);
                
                onTitleEnds.Invoke();
            }); // se deben animar cada vez que se juegue un modo
        }

        public IScreenModule AddScreenModule(String screenModuleName)
        {


            // Modules are parented to the first UIPanel found in the children, looked up again on
            // every call.
            ModulesContainer = GetComponentInChildren<UIPanel>().transform;



            var moduleGo = Instantiate(AssetsManager.LoadPrefab("UI/Screens/Modules/" + screenModuleName), ModulesContainer);
            // Dictionary.Add throws on a duplicate name, so each module name can be added only
            // once.
            ScreenModules.Add(screenModuleName, moduleGo.GetComponent<IScreenModule>());
            return ScreenModules[screenModuleName];
        }

        public IScreenModule GetScreenModule(String screenModuleName)
        {

            // Throws KeyNotFoundException for a name that was never added.
            return ScreenModules[screenModuleName];

        }

        public void SetTimePause(bool isPaused)
        {
            GameTimer.PauseSetData(isPaused);
        }

        public void UpdateTexts()
        {
            GameTimer.UpdateTimer();
        }


        public void HideHudButtons()
        {
            CamResetButton.gameObject.SetActive(false);
            PauseGameButton.gameObject.SetActive(false);
        }

        public void ShowHudButtons()
        {
            // Visibility follows the flags computed in OnInit.
            CamResetButton.gameObject.SetActive(_shouldShowResetCameraButton);
            PauseGameButton.gameObject.SetActive(_shouldShowPauseGameButton);
        }

        public void HideCharacter()
        {
        }

        public void ShowGameInfoUI(bool anim = true)
        {
            GameTimer.ShowTimer(anim);
        }

        public void HideGameInfoUi(bool anim = true)
        {
            if (GameTimer != null)
            {
                GameTimer.HideTimer(anim);
            }
        }

        public void StartRushMode()
        {
            VoxelColorsMenu.Hide(true);
        }

        public void EndRushMode()
        {
            VoxelColorsMenu.Show();
        }

        public void UpdateBtnBombState(bool hasAdded)
        {
            // Changes the popup parameters in place, so the next popup shown uses the new value.
            _pauseGamePopupParameters.ShouldShowResetGameButton = hasAdded;
        }

        public void OnCorrectVoxelPlaced()
        {
        }

        public void OnIncorrectVoxelPlaced()
        {
        }

        public void Reset()
        {
            // Reset only pauses the timer.
            SetTimePause(true);
        }

        void OnCamResetClick()
        {
            _onCamReset.Invoke();
        }

        void OnPauseGameClick()
        {
            // This guard also blocks the Android back key in the tutorial mode, because that key
            // routes here.
            if (!_shouldShowPauseGameButton)
            {
                return;
            }
            
            // The game and timer are paused before the popup opens.
            PauseGame();
            PauseGamePopup.Show(_pauseGamePopupParameters);
        }
        
        void PauseGame()
        {
            _onPauseGame.Invoke();
            SetTimePause(true);
        }

        void ResumeGame()
        {
            _onResumeGame.Invoke();
            SetTimePause(false);
        }
        

        public void OnGameLostExplosionMode()
        {
            // On a loss in explosion mode, the timer alert is shown and the HUD buttons are
            // hidden.
            GameTimer.SetAlertVisible(true);
            HideHudButtons();
        }
        public override void OnAndroidBackKey()
        {
            OnPauseGameClick();
        }

        public void HideModules()
        {
            // Hides every module, then the ad holder and the banner.
            foreach (var module in ScreenModules.Values)
            {
                module.Hide();
            }
            HideBanner();
        }

        private void HideBanner()
        {
            AdHolder.SetActive(false);
            _bannerManager.HideBanner();
        }


        public void ShowModelCollection(ChallengeDefinition challengeDefinition)
        {
            // Collection info is shown only for random challenges that carry a non-empty
            // collection id.
            if (!(challengeDefinition is RandomChallengeDefinition))
            {
                return;
            }

            string collectionId = ((RandomChallengeDefinition) challengeDefinition).CollectionId;
            if (String.IsNullOrEmpty(collectionId))
            {
                return;
            }

            CollectionInfo.SetActive(true);
            List<UserCollection> collections = AbstractFacade<PlayerFacade>.Instance.GetPlayer().Collections.Collections;
            // The id must exist among the player's collections; otherwise Find returns null and
            // reading DisplayName throws.
            CollectionName.text = collections.Find(collection => collection.CollectionId == collectionId).DisplayName;
        }

        protected override void OnClose()
        {
            // The banner is hidden before the base close runs.
            _bannerManager.HideBanner();
            base.OnClose();
        }

        public void OnInitPowerUps(Dictionary<PowerUpType, Action> gamePlayActions)
        {
            // When power-ups are disabled, the view is left unconfigured.
            if(!AbstractFacade<FeatureService>.Instance.IsPowerUpsEnabled())
            {
                return;
            }
            PowerUpsView.Configure(gamePlayActions);
            PowerUpsView.OnInit();  
        }

        public void DisableBannerBackground()
        {
           _bannerManager.SetBackgroundEnabled(false); 
        }

        public void SetAlertVisible(bool visible)
        {
            if (GameTimer != null)
            {
                GameTimer.SetAlertVisible(visible);
            }
         
        }
    }
}
