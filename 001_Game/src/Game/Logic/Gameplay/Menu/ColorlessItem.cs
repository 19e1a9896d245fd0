/*
 * Pops an object in and out by scale. It starts inactive at zero scale. Show activates it and then
 * grows it, while Hide shrinks it and deactivates it only when the tween ends.
 */
using System;
using Garvotor.Tweening;
using UnityEngine;

namespace Game.Logic.Gameplay.Menu
{
    public class ColorlessItem : MonoBehaviour
    {
        private const float SCALE_DURATION = 0.25f;

        private void Awake()
        {
            transform.localScale = Vector3.zero;
            gameObject.SetActive(false);
        }

        public void Show(Action onShown)
        {
            gameObject.SetActive(true);
            TweenScale.Begin(gameObject, SCALE_DURATION, Vector3.one).SetOnFinished(() =>
            {
                // Callbacks run after the tween finishes and may be null.
                if (onShown != null) onShown();
            });
        }

        public void Hide(Action onHidden)
        {
            TweenScale.Begin(gameObject, SCALE_DURATION, Vector3.zero).SetOnFinished(() =>
            {
                gameObject.SetActive(false);
                if (onHidden != null) onHidden();
            });
        }
    }
}
