/*
 * Free-mode panel for the unlocked-feature popup. It loads its sprite from a folder keyed by the
 * popup name and the feature, and copies the inspector gradient onto the background. On confirm it
 * hands OpenFreeMode to the popup's callback.
 */
using Garvotor.Game.UI;
using System;
using UnityEngine.UI;

namespace Game.UI.GameFeatures
{
    public class FreeModeUnlockedFeature : GameFeatureView
    {
        private const string FREE_MODE_SPRITE_NAME = "FreeMode";

        public override void SetOnConfirmCallback(Action<Action> onConfirmCallback)
        {
            ConfirmButton.onClick.AddListener(() => onConfirmCallback.Invoke(OpenFreeMode));
        }

        private void OpenFreeMode()
        {
        }
        
        protected override void SetSprite()
        {
            // For a feature value X, the path becomes
            // Textures/Popups/UnlockedGameFeaturePopup/X/FreeMode.
            string spritePath = string.Format("{0}{1}/{2}/{3}", "Textures/Popups/", UnlockedGameFeaturePopup.POPUP_NAME, GameFeature.ToString(), FREE_MODE_SPRITE_NAME);
            SetImageSprite(spritePath);
        }

        protected override void SetBackgroundGradient()
        {
            BackgroundGradient.EffectGradient = BackgroundColorGradient;
        }
    }
}
