/*
 * Pans a target transform with two fingers; the target is this transform unless one is assigned.
 * The starting local position is kept as the origin to move or tween back to, and a separately
 * stored position can be restored later. UpdateInput is not a Unity message, so its owner has to
 * call it.
 */
using Garvotor.Tweening;
using UnityEngine;

namespace Game.Logic.Gameplay
{
    public class GameplayPanController : MonoBehaviour
    {
        private const float PAN_SPEED = 0.01f;

        public Transform target;
        public CameraController cameraController { get; set; }
        public bool UsedPan { get; private set; }

        private Vector3 _origin;
        private Vector3 _storedPosition;

        private Transform Target
        {
            get { return target != null ? target : transform; }
        }

        private void Awake()
        {
            // Origin is captured once in Awake in local space, and the stored position starts
            // there too.
            _origin = Target.localPosition;
            _storedPosition = _origin;
        }

        public void UpdateInput()
        {
            if (Input.touchCount < 2)
            {
                return;
            }
            // Averages both touches. Example: deltas of (10,0) and (20,0) give (15,0), which times
            // 0.01 at zoom factor 1 moves 0.15 units.
            Vector2 delta = (Input.GetTouch(0).deltaPosition + Input.GetTouch(1).deltaPosition) * 0.5f;
            if (delta == Vector2.zero)
            {
                return;
            }
            // Without a camera controller the zoom factor is 1.
            float factor = PAN_SPEED * (cameraController != null ? cameraController.PanMovePositionRelativZoom() : 1f);
            Vector3 position = Target.localPosition + new Vector3(delta.x, delta.y, 0f) * factor;
            Target.localPosition = position;
            // Stays true once set, since nothing here clears it.
            UsedPan = true;
        }

        public void MoveToOriginBy(float distance)
        {
            // Moves at most distance times PAN_SPEED toward the origin per call and never
            // overshoots it.
            Target.localPosition = Vector3.MoveTowards(Target.localPosition, _origin, distance * PAN_SPEED);
        }

        public void AnimateBackToOrigin(float duration)
        {
            TweenPosition.Begin(Target.gameObject, duration, _origin);
        }

        public void StoreCurrentPanning()
        {
            _storedPosition = Target.localPosition;
        }

        public void RestorePreviousPanning(float duration)
        {
            TweenPosition.Begin(Target.gameObject, duration, _storedPosition);
        }
    }
}
