/*
 * Popup that announces a newly unlocked feature. Init picks the GameFeatureView matching the
 * parameters, shows only that view, fills the level label, initializes the view and gives it
 * OnConfirm, then plays the feature's open trigger. Confirming stores the view's action and plays
 * the close trigger. When the animator's CloseAnimEnd event arrives while the state plays in
 * reverse, the popup closes and the stored action runs.
 */
using System.Collections.Generic;
using System.Linq;
using Garvotor.Game.UI;
using Garvotor.UI;
using Garvotor.Utils.Assets;
using Game.Facades;
using Game.Utils;
using UnityEngine;

namespace Game.UI
{
    public class UnlockedGameFeaturePopup: UIPopup
    {
        public const string POPUP_NAME = "UnlockedGameFeaturePopup";

        public Animator PopupAnimator;
        public List<GameFeatureView> GameFeaturesViews;

        GameFeatureView _currentGameFeature;

        /// <summary>
        /// Set only by a confirm. Closing through the back key leaves it null, so no action runs.
        /// </summary>
        System.Action _onConfirmCallback;

        protected override void OnPopupInit(UIPopupParameters parameters)
        {
            SetCurrentGameFeature((UnlockedGameFeaturePopupParameters) parameters);
            InitializeGameFeatureLayer();
            AnimatePopupOpened();
        }

        private void SetCurrentGameFeature(UnlockedGameFeaturePopupParameters parameters)
        {
            // Views are matched by GameFeature, and the first match is used.
            _currentGameFeature = GameFeaturesViews.FirstOrDefault(feature => feature.GameFeature == parameters.GameFeatureUnlocked);
        }

        private void InitializeGameFeatureLayer()
        {
            SetCurrentGameFeatureActive();
            SetCommonTexts();
            _currentGameFeature.Initialize();
            _currentGameFeature.SetOnConfirmCallback(OnConfirm);
        }

        private void OnConfirm(System.Action onConfirmCallback)
        {
            _onConfirmCallback = onConfirmCallback;
            AnimateAndClose();
        }

        private void AnimatePopupOpened()
        {
            AnimatePopup("Open");
            // Registered on every init. The close event is ignored unless the state is playing
            // backwards.
            PopupAnimator.GetComponent<AnimationEventListener>().AddAction("CloseAnimEnd", CheckClosing);
        }

        private void CheckClosing()
        {
            if (IsAnimationPlayingBackwards())
            {
                Close();
            }
        }

        private bool IsAnimationPlayingBackwards()
        {
            // A speed of -1 marks the state as playing in reverse, which is treated as the end of
            // the close animation.
            return PopupAnimator.GetCurrentAnimatorStateInfo(0).speed == -1;
        }

        private void AnimateAndClose()
        {
            AnimatePopup("Close");
        }

        protected override void OnPopupClosed()
        {
            _onConfirmCallback?.Invoke();
        }

        private void AnimatePopup(string state)
        {
            // The trigger name is the feature name followed by the state; for example, feature X
            // with Close gives XClose.
            PopupAnimator.SetTrigger($"{_currentGameFeature.GameFeature.ToString()}{state}");
        }

        private void SetCurrentGameFeatureActive()
        {
            GameFeaturesViews.ForEach(gameFeature =>
            {
                gameFeature.gameObject.SetActive(gameFeature.GameFeature == _currentGameFeature.GameFeature);
            });
        }

        private void SetCommonTexts()
        {
            var parameters = new Dictionary<string, object>(){{"level", AbstractFacade<PlayerFacade>.Instance.GetUserLevel()}}; 
            Garvotor.Localization.LocalizationHelper.RefreshTemplateLabels(gameObject, parameters);
        }
        
        public override void OnAndroidBackKey()
        {
            AnimatePopup("Close");
        }
    }
}
