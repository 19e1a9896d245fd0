/*
 * Slides a sub-screen up from below the canvas. Awake parks it one reference height down, for
 * example y = −1920 for a 1920-high reference. Open tweens it to zero over 0.5 s and close tweens
 * it back. The blocker object is active only while a tween runs and is switched off before the
 * base completion is signalled.
 */
using Garvotor.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Game.UI
{
    public class MainVerticalSubScreen : MainSubScreen
    {
        private float height;
        public GameObject bloquer;

        protected override void OnAwake()
        {
            CanvasScaler canvas = GameObject.Find("Canvas").transform.GetComponentInParent<CanvasScaler>();
            height = canvas.referenceResolution.y;
            bloquer.SetActive(false);
            transform.localPosition = new Vector3(0, -height, 0);
        }

        protected override void StartOpenAnimation()
        {
            bloquer.SetActive(true);
            TweenPosition.Begin(gameObject, 0.5f, Vector3.zero).SetOnFinished(OpenSubScreenAnimationFinished);
        }

        protected override void StartCloseAnimation()
        {
            bloquer.SetActive(true);
            TweenPosition.Begin(gameObject, 0.5f, new Vector3(0, -height, 0)).SetOnFinished(CloseSubScreenAnimationFinished);
        }

        void OpenSubScreenAnimationFinished()
        {
            bloquer.SetActive(false);
            oOpenMenuTweenCompleted();
        }

        void CloseSubScreenAnimationFinished()
        {
            bloquer.SetActive(false);
            onCloseMenuTweenCompleted();
        }
    }

}
