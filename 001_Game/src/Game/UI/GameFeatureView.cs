/*
 * Base view for one panel of the unlocked-feature popup. Initialize runs the SetSprite and
 * SetBackgroundGradient hooks, which do nothing here. SetImageSprite loads a sprite through
 * AssetsManager into PopupSprite; if the load returns null, it logs an error and keeps the current
 * sprite.
 */
using Garvotor.Game.UI;
using Garvotor.UI;
using Garvotor.Utils.Assets;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Game.UI
{
    public class GameFeatureView: MonoBehaviour
    {
        public GameFeatureUnlockable GameFeature;
        public Image PopupSprite;
        public Button ConfirmButton;
        public UIGradient BackgroundGradient;
        public Gradient BackgroundColorGradient;

        public virtual void Initialize()
        {
            SetSprite();
            SetBackgroundGradient();
        }

        /// <summary>
        /// Receives a function that a subclass calls with the action to run once the player
        /// confirms. This base version ignores it, so the button gets no listener.
        /// </summary>
        public virtual void SetOnConfirmCallback(Action<Action> onConfirmCallback) { }
        protected virtual void SetSprite() { }
        protected virtual void SetBackgroundGradient() { }

        protected void SetImageSprite(string path)
        {
            Sprite sprite = AssetsManager.Load<Sprite>(path);

            if (sprite != null)
            {
                PopupSprite.sprite = sprite;
                return;
            }
            Debug.LogError($"Couldn't find sprite for path: {path}");
        }
    }
}
