/*
 * Slides a popup between its resting local position (zero) and a point one canvas reference
 * resolution away along the given direction, using position tweens that call back when done.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using Garvotor.Tweening;

namespace Garvotor.UI { 
    public class SlidePopupAnim{

        public SlidePopupAnim ()
        {

        }
                
        /// <summary>
        /// Searches for an object named "Canvas" and a CanvasScaler on it or its parents on every
        /// call; with reference 1080x1920 and direction (0,-1) it returns (0,-1920,0).
        /// </summary>
        protected static Vector3 HiddenPosition(float directionX, float directionY)
        {
            CanvasScaler scaler = GameObject.Find("Canvas").transform.GetComponentInParent<CanvasScaler>();
                        
            return new Vector3(
                scaler.referenceResolution.x * directionX,
                scaler.referenceResolution.y * directionY,
                0);
        }
        
        public static void PlayIntroTween(Transform transform, float duration, Tweener.Method easeMethod, Action callback, float directionX, float directionY) {

            // The intro first snaps to the hidden point so the tween always starts offscreen,
            // while the outro starts from wherever the popup currently is.
            transform.localPosition = HiddenPosition(directionX, directionY);
            TweenPosition.Begin(transform.gameObject, duration, Vector3.zero).SetPlayMethod(easeMethod).SetOnFinished(callback);
        }

        public static void PlayOutroTween(Transform transform, float duration, Tweener.Method easeMethod, Action callback, float directionX, float directionY) {

            TweenPosition.Begin(transform.gameObject, duration, HiddenPosition(directionX, directionY)).SetPlayMethod(easeMethod).SetOnFinished(callback);
        }
    }


}
