/*
 * Shakes this object's local position around its rest position with a strength that fades linearly
 * to zero over the given duration.
 */
using System.Collections;
using UnityEngine;

namespace Game
{
    public class Shaker : MonoBehaviour
    {
        private Coroutine _shake;
        private Vector3 _origin;

        public bool IsShaking { get; private set; }

        public void Shake(Vector3 force, float duration)
        {
            if (_shake != null)
            {
                StopCoroutine(_shake);
                // Restoring the rest position first stops the new shake from taking a displaced
                // point as its origin.
                transform.localPosition = _origin;
            }
            _shake = StartCoroutine(DoShake(force, duration));
        }

        private IEnumerator DoShake(Vector3 force, float duration)
        {
            IsShaking = true;
            _origin = transform.localPosition;
            float elapsed = 0f;
            while (elapsed < duration)
            {
                // Halfway through, strength is 0.5; a duration of zero or less skips the loop and
                // only restores the position.
                float strength = 1f - elapsed / duration;
                transform.localPosition = _origin + Vector3.Scale(Random.insideUnitSphere, force) * strength;
                elapsed += Time.deltaTime;
                yield return null;
            }
            transform.localPosition = _origin;
            IsShaking = false;
            _shake = null;
        }
    }
}
