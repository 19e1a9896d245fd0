/*
 * Animates the field of view of the Camera on the tween's GameObject, from its value at Begin
 * toward a target.
 */
using UnityEngine;

namespace Garvotor.Tweening
{
	public class TweenFieldOfView : Tweener
	{
		public float from;
		public float to;

		public float From
		{
			get { return from; }
			set { from = value; }
		}

		public float To
		{
			get { return to; }
			set { to = value; }
		}

		public static TweenFieldOfView Begin(GameObject go, float duration, float value)
		{
			TweenFieldOfView tween = Begin<TweenFieldOfView>(go, duration);
			tween.from = go.GetComponent<Camera>().fieldOfView;
			tween.to = value;
			return AppliedIfInstant(tween);
		}

		protected override void OnUpdate(float value)
		{
			// LerpUnclamped extrapolates past the ends: from 60 to 90 at 1.1 gives 93, so easing
			// curves that overshoot carry the view past the target.
			GetComponent<Camera>().fieldOfView = Mathf.LerpUnclamped(from, to, value);
		}
	}
}
