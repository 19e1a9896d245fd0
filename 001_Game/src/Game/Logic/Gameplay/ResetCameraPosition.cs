/*
 * Tweens a camera rig back to a starting view: the field of view on the camera, the rotation and
 * position on the controller object, and the rotation on the sub-sphere. All four tweens share one
 * duration. Only the sub-sphere tween's finish callback invokes TweenCameraPos, so subscribers are
 * notified once per reset, when that tween ends.
 */
using Garvotor.Tweening;
using UnityEngine;

namespace Game.Logic.Gameplay
{
    public class ResetCameraPosition
    {
        public delegate void FinishedTweenerCameraPosition();   
        
        private Camera _cam;        
        private Transform _subSphere;        
        private GameObject _cameraControllerGameObject;

        /// <summary>
        /// Optional callback raised when the reset finishes; it may stay null.
        /// </summary>
        public FinishedTweenerCameraPosition TweenCameraPos;

        public ResetCameraPosition(Transform subSphere, Camera cam, GameObject gameObject)
        {
            _cam = cam;
            _cameraControllerGameObject = gameObject; 
            _subSphere = subSphere;
        }

        #region Tween  Action
        public void TweenPositionAction(float duration, float fov, Quaternion _sphereInitialRotation, Quaternion _subSphereInitialRotation)
        {
            // The FOV, rotation and position tweens start together and carry no callback of their
            // own.
            TweenFieldOfView.Begin(_cam.gameObject, duration, fov);

            TweenRotation.Begin(_cameraControllerGameObject, duration, _sphereInitialRotation).
                SetPlayMethod(Tweener.Method.EaseOut);

            TweenPosition.Begin(_cameraControllerGameObject, duration, RotateObjectReset()).
                SetPlayMethod(Tweener.Method.EaseOut);

            // QuaternionLerp is enabled only on this tween, after Begin has created it.
            TweenRotation _lerpTween = (TweenRotation)((TweenRotation)(TweenRotation.Begin(_subSphere.gameObject, duration, _subSphereInitialRotation))).SetPlayMethod(Tweener.Method.EaseOut).
                                            SetOnFinished(() => FinishedTweenerCameraPos());
            _lerpTween.QuaternionLerp = true;
        }
       
        private Vector3 RotateObjectReset()
        {
            // Both terms are multiplied by zero, so the target is always Vector3.zero, the
            // controller's local origin.
            Vector3 subSLocalPosition = Vector3.left * 5 * 0  +  Vector3.down * 5 * 0 ;
            return subSLocalPosition;
        }
        #endregion

        private void FinishedTweenerCameraPos()
        {
            // The null check lets a reset run when nobody has subscribed.
            if (TweenCameraPos != null)
                TweenCameraPos();
        }
    }
}
