/*
 * Runs a slot-machine style pick of a gameplay mode. The icons cycle through a shuffled list at a
 * slowing pace for two seconds, then the view lands on the preselected mode and the popup closes.
 * OnPopupInit shuffles the list, fills the "mode" label with the selected mode's name and shows
 * the first icon. Update then advances frames until the spin time is reached. The result is
 * decided by the caller, not by the spin. On close, the selected mechanic is handed to the OnClose
 * callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Garvotor.Localization;
using Garvotor.Sound;
using Garvotor.UI;
using Garvotor.Utils;
using Game.Logic.Gameplay.GameModes.Definitions;
using UnityEngine;
using Random = System.Random;

namespace Game.UI.Popups.Gameplay
{
	/// <summary>
	/// Holds the modes to cycle through, the mode that will be shown at the end, and the callback
	/// that receives it.
	/// </summary>
	public class GameModeSelectorPopupParameters : UIPopupParameters
	{
	    public List<IGameplayMechanicDefinition> GameModeDefinitionList;
	    public IGameplayMechanicDefinition SelectedGameplayMechanic;
        public Action<IGameplayMechanicDefinition> OnClose;
    }
	
	public class GameModeSelectorPopup : UIPopup
    {
		public const string POPUP_NAME = "GameModeRandomSelector";
        
        public GameModeIconView GameModeView;

        /// <summary>
        /// Update does nothing until init has run and after the spin has finished.
        /// </summary>
        private bool _initialized;
        private bool _finished;
        
        private int _currentIndex;
        
        private IGameplayMechanicDefinition _selectedGameplayMechanic;
        private Action<IGameplayMechanicDefinition> _onCloseCallback;
        private List<IGameplayMechanicDefinition> _gameModeDefinitionList;

        private float _elapsedTime;

        /// <summary>
        /// Spin length in seconds; WaitAndClose also waits this long plus the end animation.
        /// </summary>
        private readonly float _spintTime = 2;

        private float _nextStep;

        /// <summary>
        /// Interval between icon changes. It grows by _acceleration before each use, so step n
        /// waits 0.01 × 1.1^n seconds, about 0.067 s at n = 20.
        /// </summary>
        private float _stepValue = 0.01f;

        private float _acceleration = 0.1f;
        
        protected override void OnPopupInit(UIPopupParameters parameters)
        {
            var gameModeSelectorPopupParameters = (GameModeSelectorPopupParameters) parameters;
            _selectedGameplayMechanic = gameModeSelectorPopupParameters.SelectedGameplayMechanic;
            _gameModeDefinitionList = gameModeSelectorPopupParameters.GameModeDefinitionList;
            var random = new Random();
            // Each element gets a random sort key, which shuffles the order of the list shown
            // during the spin.
            _gameModeDefinitionList = _gameModeDefinitionList.OrderBy(x => { return random.Next(); }).ToList();
            const string modeText = "mode";

            var replace = new Dictionary<string, object>()
            {
                {modeText, _selectedGameplayMechanic.Name.ToString()}
            };
            
            LocalizationHelper.RefreshTemplateLabels(GameModeView.gameObject, replace);
            
            _onCloseCallback = gameModeSelectorPopupParameters.OnClose;
            
            
            _currentIndex = 0;
            
            GameModeView.PlayIn();
            
            ShowGameMode(_currentIndex);
            _initialized = true;
        }
        
        private void Update()
        {
            if (!_initialized || _finished)
            {
                return;
            }

            // When time is up, the selected mode is shown whatever icon was on screen. _finished
            // stops further updates, so this block runs once.
            if (_elapsedTime >= _spintTime)
            {
                _finished = true;
                ShowSelectedGameMode();
                GameModeView.PlaySelected();
                
                StartCoroutine(WaitAndClose());
            }
            else if (_elapsedTime >= _nextStep)
            {
                _stepValue *= (1 + _acceleration);
                _nextStep = _elapsedTime + _stepValue;
                // The index wraps to 0 after the last entry; with three modes the order is 0, 1,
                // 2, 0.
                _currentIndex = _currentIndex >= _gameModeDefinitionList.Count - 1
                    ? 0
                    : _currentIndex + 1;
                ShowGameMode(_currentIndex);
            }

            // Time is added after the checks, so the first frame is tested with zero elapsed time.
            _elapsedTime += Time.deltaTime;
        }

        private IEnumerator WaitAndClose()
        {
            var endAnimDuration = 0.8f;
            // Waits 2 + 0.8 = 2.8 seconds from the moment of selection before closing.
            yield return new WaitForSeconds(_spintTime + endAnimDuration);
            
            Close();
        }

        private void ShowGameMode(int index)
        {
            GameModeView.ShowIcon(_gameModeDefinitionList[index].Name.ToString());
            // Every icon change plays the spinner sound clip, loaded from Resources on each call.
            MonoBehaviourSingleton<SoundManager>.Instance.PlayUISound(Resources.Load<AudioClip>("AudioClips/Fx/" + "spinner"));
        }

        private void ShowSelectedGameMode()
        {
            GameModeView.ShowIcon(_selectedGameplayMechanic.Name.ToString());
            MonoBehaviourSingleton<SoundManager>.Instance.PlayUISound(Resources.Load<AudioClip>("AudioClips/Fx/" + "spinner_selected"));
        }

        protected override void OnPopupClosed()
        {
            base.OnPopupClosed();
            // The callback receives the preselected mechanic, not the last icon shown.
            _onCloseCallback(_selectedGameplayMechanic);
        }
        
        /// <summary>
        /// The back key is ignored, so the popup closes only by itself.
        /// </summary>
        public override void OnAndroidBackKey()
        {
        }
    }
}
