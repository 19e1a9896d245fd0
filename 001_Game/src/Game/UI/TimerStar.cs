/*
 * Star marker placed along a container at a fraction of its width. It plays "StarOff" once the
 * progress falls to its threshold and then stays off.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Game.UI
{
    public class TimerStar : MonoBehaviour
    {
        public RectTransform Container;
        public Animator Animator;
        float _progress;
        bool _activated = true;

        public void Initialize(float progress)
        {
            _progress = progress;
            SetPosition(progress);
        }

        void SetPosition(float progress)
        {
            float width = Container.sizeDelta.x;
            // Example: a container width of 400 and a progress of 0.25 place the star at x 100.
            float posX = width * progress;
            RectTransform rectTransform = gameObject.GetComponent<RectTransform>();
            rectTransform.anchoredPosition = new Vector2(posX, rectTransform.anchoredPosition.y);
        }

        public void RefreshProgress(float currentProgress)
        {
            if (!_activated)
            {
                return;
            }

            // The switch is one way; after it, refreshes return early, so the animation plays
            // once.
            if (currentProgress <= _progress)
            {
                Animator.Play("StarOff");
                _activated = false;
            }
        }

        public bool Activated()
        {
            return _activated;
        }
    }
}
