/*
 * Drives the gameplay camera on top of the CameraController base. On awake it registers itself as
 * the gameplay state's camera, and it records whether the player has zoomed or rotated. It turns
 * the platform transparent while the view is from beneath. Rush mode stores the current camera
 * pose, resets the view and plays a secondary-camera animation, then animates back to that pose
 * when rush mode ends. The win sequence disables input and resets the camera over two seconds;
 * once ResetConstructor.TweenCameraPos fires, it waits three more seconds and invokes the caller's
 * callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Garvotor.Utils;
using Game.Facades;
using Game.Logic.Gameplay;
using Game.Logic.Gameplay.Constructor;
using UnityEngine;

namespace Game.Logic.Gameplay {
    public class GameCameraController : CameraController {

        public GameObject alertBackground;
        public TapeableBlockerController FrontTapController;
        public Camera SecondaryCamera;

        /// <summary>
        /// True while input is disabled, and SetInputEnable is its only writer. While it is true,
        /// OnFixedUpdate skips the base behaviour and only recenters the camera.
        /// </summary>
        private bool _isAnimatingWin;
        private Action _callbackAnimationFinish;
        /// <summary>
        /// Camera pose captured by StoreCamera and replayed by RestoreCamera. These fields keep
        /// their default values until StoreCamera runs, so ActivateRushMode must precede
        /// DeactivateRushMode.
        /// </summary>
        private float _storedCameraFov;
        private Quaternion _storedSubSphereRotation;
        private Quaternion _storedSphereRotation;
        private Quaternion _storedHorizontalRotation;

        public void SetAlertVisible(bool visible) {
            alertBackground.gameObject.SetActive(visible);
        }

        protected override void OnAwake() {
            // Later lookups through GetGameStateGamePlay().Camera reach this instance, including
            // those in StoreCamera and RestoreCamera.
            GameLogic.Instance.GetGameStateGamePlay().Camera = this;

            // Clears _isAnimatingWin, so fixed updates run the base camera logic.
            SetInputEnable(true);

            UserUsedCameraZoom = false;
            UserUsedCameraRotation = false;
        }

        protected override void OnFixedUpdate() {
            if(_isAnimatingWin) {
                RepositionCameraCenter();
            } else {
                base.OnFixedUpdate();
            }
        }

        protected override void UserInputRotateHorizontal(float delta) {
            UserUsedCameraRotation = true;
            base.UserInputRotateHorizontal(delta);
        }

        protected override void RotateVertical(float delta) {
            // Marks rotation as user-driven before delegating, the same as the horizontal
            // override.
            UserUsedCameraRotation = true;
            base.RotateVertical(delta);
        }

        protected override void LookingFromAbove() {
            base.LookingFromAbove();
            GameplayFacade.Instance.GetPlatformController().SetTransparent(false);
        }

        protected override void LookingFromBeneath() {
            base.LookingFromBeneath();
            // Seen from beneath, the platform turns transparent; LookingFromAbove makes it opaque
            // again.
            GameplayFacade.Instance.GetPlatformController().SetTransparent(true);
        }

        public void AnimateGameWon(Action callback) {
            SetInputEnable(false);
            PlaySecondaryCameraExitRushModeFx();
            _callbackAnimationFinish = callback;

            // Forces the platform opaque even if the win began while looking from beneath.
            GameplayFacade.Instance.GetPlatformController().SetTransparent(false);

            // The handler is attached before CameraPositionReset starts and detaches itself on its
            // first call, so it runs once per win.
            ResetConstructor.TweenCameraPos += OnTweenPositionActionFinished;
            CameraPositionReset(2f);
        }

        private void OnTweenPositionActionFinished(){
            ResetConstructor.TweenCameraPos -= OnTweenPositionActionFinished;
            // Uses the callback stored by AnimateGameWon; a second AnimateGameWon call before this
            // runs replaces that callback.
            StartCoroutine(OnAnimateGameWonEnd(_callbackAnimationFinish));
        }

        private IEnumerator OnAnimateGameWonEnd(Action callback) {
            yield return new WaitForSeconds(3f);

            Debug.Log("Finish camera animate won");
            callback();
        }

        /// <summary>
        /// Does not call the base implementation; here, enabling input only means leaving the
        /// win-animation branch of OnFixedUpdate.
        /// </summary>
        public override void SetInputEnable(bool enable) {
            _isAnimatingWin = !enable;
        }

        public void SetFrontTapRushModeObjectEnabled(bool enabled, GameVoxelConstructor constructor) {
            FrontTapController.SetEnabled(enabled, constructor);
        }

        private void PlaySecondaryCameraRushMode() {
            SecondaryCamera.GetComponent<Animator>()
                .Play("SecondaryCameraRushModeFX");
        }

        public void PlaySecondaryCameraExitRushModeFx() {
            SecondaryCamera.GetComponent<Animator>()
                .Play("SecondaryCameraExitRushModeFx");
        }

        public void DeactivateRushMode(GameVoxelConstructor gameVoxelConstructor) {
            RestoreCamera();
            SetFrontTapRushModeObjectEnabled(false, gameVoxelConstructor);
            PlaySecondaryCameraExitRushModeFx();
        }

        public void ActivateRushMode(GameVoxelConstructor gameVoxelConstructor) {
            // Storing must happen before CameraPositionReset, so the saved pose is the player's
            // own view and not the reset one.
            StoreCamera();
            CameraPositionReset(0.5f);

            PlaySecondaryCameraRushMode();
            SetFrontTapRushModeObjectEnabled(true, gameVoxelConstructor);
        }

        void StoreCamera() {
            GameCameraController camera = GameLogic.Instance.GetGameStateGamePlay().Camera;

            _storedCameraFov = camera.GetCameraFov();
            _storedSubSphereRotation = camera.GetSubSphereRotation();
            _storedSphereRotation = camera.GetSphereRotation();
            _storedHorizontalRotation = camera.HorizontalRotationTransform.rotation;
            camera.PanController.StoreCurrentPanning();
        }

        void RestoreCamera(){
            GameCameraController camera = GameLogic.Instance.GetGameStateGamePlay().Camera;

            camera.AnimateToPosition(
                _storedCameraFov,
                _storedSphereRotation,
                _storedSubSphereRotation,
                0.5f,
                _storedHorizontalRotation
            ); 
            // Panning is restored over the same 0.5 s as the rotation and field-of-view animation.
            camera.PanController.RestorePreviousPanning(0.5f);
        }
    }
}
