/*
 * Animates localEulerAngles by a straight lerp of the three angles, from the values Unity reports
 * at Begin to a given target.
 */
using UnityEngine;

namespace Garvotor.Tweening
{
	public class TweenRotationEuler : Tweener
	{
		public Vector3 from;
		public Vector3 to;

		public Vector3 From
		{
			get { return from; }
			set { from = value; }
		}

		public Vector3 To
		{
			get { return to; }
			set { to = value; }
		}

		public static TweenRotationEuler Begin(GameObject go, float duration, Vector3 value)
		{
			TweenRotationEuler tween = Begin<TweenRotationEuler>(go, duration);
			// The start comes back in the 0 to 360 range, so a target of (0, -90, 0) from a
			// reported (0, 270, 0) spins a full turn.
			tween.from = go.transform.localEulerAngles;
			tween.to = value;
			return AppliedIfInstant(tween);
		}

		protected override void OnUpdate(float value)
		{
			transform.localEulerAngles = Vector3.LerpUnclamped(from, to, value);
		}
	}
}
