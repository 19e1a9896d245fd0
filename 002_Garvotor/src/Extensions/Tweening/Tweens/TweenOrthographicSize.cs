/*
 * Tweens a camera's orthographic size from its current value to a target.
 */
using Garvotor.Tweening;
using UnityEngine;

namespace Garvotor.Extensions.Tweening.Tweens
{
	public class TweenOrthographicSize : Tweener
	{
		public float from;
		public float to;

		public static TweenOrthographicSize Begin(GameObject go, float duration, float size)
		{
			TweenOrthographicSize tween = Begin<TweenOrthographicSize>(go, duration);
			tween.from = go.GetComponent<Camera>().orthographicSize;
			tween.to = size;
			return tween;
		}

		protected override void OnUpdate(float value)
		{
			// Unclamped, so easing past 1 overshoots: from 5 to 10 at 1.2 gives 11.
			GetComponent<Camera>().orthographicSize = Mathf.LerpUnclamped(from, to, value);
		}
	}
}
