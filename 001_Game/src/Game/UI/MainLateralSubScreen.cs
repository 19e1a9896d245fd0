/*
 * Slides a sub-screen's panel sideways. Opening tweens screenPanel to _openPosition and closing
 * tweens it back to zero, each over 0.3 s. Each tween's finish callback hands control back to
 * MainSubScreen's completion methods.
 */
using Garvotor.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Game.UI
{
    public class MainLateralSubScreen : MainSubScreen
    {
        public Transform screenPanel;
        protected float width;
        /// <summary>
        /// Protected and not assigned here, so it stays at zero unless a subclass sets it.
        /// </summary>
        protected Vector3 _openPosition;

        protected override void OnAwake()
        {
            // Reads the reference width of the CanvasScaler above the object named "Canvas". This
            // throws if no such object or scaler exists.
            CanvasScaler canvas = GameObject.Find("Canvas").transform.GetComponentInParent<CanvasScaler>();
            width = canvas.referenceResolution.x;
        }

        protected override void StartOpenAnimation()
        {
            TweenPosition.Begin(screenPanel.gameObject, 0.3f, _openPosition).SetOnFinished(oOpenMenuTweenCompleted);
        }

        protected override void StartCloseAnimation()
        {
            TweenPosition.Begin(screenPanel.gameObject, 0.3f, Vector3.zero).SetOnFinished(onCloseMenuTweenCompleted);
        }
    }
}
