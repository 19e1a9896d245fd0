/*
 * Pause menu for a running game. The caller passes callbacks for reset, exit and resume plus flags
 * for which optional buttons appear; init stores the callbacks, wires the buttons and syncs the
 * sound toggles with the sound manager. Reset and exit each ask for confirmation first and act
 * only on an OK answer, while resume, like the back key, calls its callback and closes at once.
 * The sound toggles write volumes of 1 or 0 straight to the sound manager.
 */
using System;
using Garvotor.Sound;
using Garvotor.Tasks;
using Garvotor.UI;
using Garvotor.Utils;
using Game.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Garvotor.Game.UI.Popups.PauseGamePopup
{
    public class PauseGamePopupParameters : UIPopupParameters
    {
        /// <summary>
        /// Called only after the player confirms in the reset confirmation popup.
        /// </summary>
        public Action OnResetGame;
        public Action OnExitGame;
        /// <summary>
        /// Called by both the resume button and the Android back key.
        /// </summary>
        public Action OnResumeGame;
        public bool ShouldShowResetGameButton;
        public bool ShouldShowExitGameButton;
    }
    
    public class PauseGamePopup : UIPopup
    {
        /// <summary>
        /// The name is private, so other classes open this popup through Show.
        /// </summary>
        private const string POPUP_NAME = "PauseGamePopup";
        
        public Button ResetGameButton;
        public Button ExitGameButton;
        public Button ResumeGameButton;
        public Toggle FxToggle;
        public Toggle MusicToggle;
        public GameObject PopupButtons;

        private Action _onResetGame;
        private Action _onExitGame;
        private Action _onResumeGame;
        private GameObject _musicToggleOffIcon;
        private GameObject _fXToggleOffIcon;

        public static void Show(PauseGamePopupParameters parameters)
        {
            MonoBehaviourSingleton<UIManager>.Instance.ShowPopup(POPUP_NAME, parameters, UIPopupShowMode.SHOW_IMMEDIATELY);
        }

        protected override void OnPopupInit(UIPopupParameters parameters)
        {
            // A hard cast: parameters of any other type throw here instead of giving null.
            var pauseGameParameters = (PauseGamePopupParameters) parameters;

            _onResetGame = pauseGameParameters.OnResetGame;
            _onExitGame = pauseGameParameters.OnExitGame;
            _onResumeGame = pauseGameParameters.OnResumeGame;

            SetupButtons(pauseGameParameters);
            SetupAudioButtons();
        }

        private void SetupButtons(PauseGamePopupParameters pauseGameParameters)
        {
            // Resume is always wired, even when the other buttons are hidden.
            ResumeGameButton.onClick.AddListener(OnResumeGameClicked);

            // When neither optional button is wanted, the whole button group is hidden and the
            // reset and exit listeners are never added.
            if (!pauseGameParameters.ShouldShowResetGameButton && !pauseGameParameters.ShouldShowExitGameButton)
            {
                PopupButtons.SetActive(false);
                return;
            }
            
            ResetGameButton.gameObject.SetActive(pauseGameParameters.ShouldShowResetGameButton);
            ExitGameButton.gameObject.SetActive(pauseGameParameters.ShouldShowExitGameButton);

            ResetGameButton.onClick.AddListener(OnResetGameClicked);
            ExitGameButton.onClick.AddListener(OnExitGameClicked);
        }

        private void SetupAudioButtons()
        {
            // Each toggle must have a child named "SwickOff", the icon shown while that sound is
            // off.
            _musicToggleOffIcon = MusicToggle.transform.Find("SwickOff").gameObject;
            _fXToggleOffIcon = FxToggle.transform.Find("SwickOff").gameObject;

            // The effects toggle reads the UI volume; OnToggleFx sets the UI and effects volumes
            // to the same value, so they normally match.
            FxToggle.isOn = MonoBehaviourSingleton<SoundManager>.Instance.UIVolume > 0;
            MusicToggle.isOn = MonoBehaviourSingleton<SoundManager>.Instance.MusicVolume > 0;

            _musicToggleOffIcon.SetActive(!MusicToggle.isOn);
            _fXToggleOffIcon.SetActive(!FxToggle.isOn);
        }
        
        private void OnResetGameClicked()
        {
            ConfirmationPopup.Show("BOMB", "BOMB", (popup, result) =>
            {
                // Any other result leaves the pause popup open and the game still paused.
                if (result == UIPopupResult.OK)
                {
                    _onResetGame();
                    Close();
                }
            });
        }
        
        private void OnExitGameClicked()
        {
            CancelGameConfirmationPopup.Show((popup, result) =>
            {
                if (result == UIPopupResult.OK)
                {
                    _onExitGame();
                    Close();
                }
            });
        }
        
        private void OnResumeGameClicked()
        {
            _onResumeGame();
            Close();
        }
        
        public void OnToggleFx()
        {
            // Plays the shared button-press task before the setting changes.
            TaskConfiguredManager.Instance.Execute("ButtonPressed", new TaskParams());
            
            var active = FxToggle.isOn;
            // Volumes are only ever set to full or mute here, never an in-between level.
            MonoBehaviourSingleton<SoundManager>.Instance.FXVolume = active ? 1 : 0;
            MonoBehaviourSingleton<SoundManager>.Instance.UIVolume = active ? 1 : 0;
            _fXToggleOffIcon.SetActive(!active);
        }
        
        public void OnToggleMusic()
        {
            TaskConfiguredManager.Instance.Execute("ButtonPressed", new TaskParams());
            
            var active = MusicToggle.isOn;
            MonoBehaviourSingleton<SoundManager>.Instance.MusicVolume = active ? 1 : 0;
            _musicToggleOffIcon.SetActive(!active);
        }

        public override void OnAndroidBackKey()
        {
            // The back key behaves exactly like the resume button.
            OnResumeGameClicked();
        }
    }
}
