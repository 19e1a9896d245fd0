/*
 * Rotates the transform's local rotation from its value at Begin to a target, either by spherical
 * interpolation or, by default, by lerping Euler angles.
 */
using UnityEngine;

namespace Garvotor.Tweening
{
	public class TweenRotation : Tweener
	{
		public Quaternion from;
		public Quaternion to;

		public Quaternion From
		{
			get { return from; }
			set { from = value; }
		}

		public Quaternion To
		{
			get { return to; }
			set { to = value; }
		}

		private bool quaternionLerp;

		public bool QuaternionLerp
		{
			set { quaternionLerp = value; }
		}

		public static TweenRotation Begin(GameObject go, float duration, Quaternion value)
		{
			TweenRotation tween = Begin<TweenRotation>(go, duration);
			tween.from = go.transform.localRotation;
			tween.to = value;
			return AppliedIfInstant(tween);
		}

		protected override void OnUpdate(float value)
		{
			// The Euler path lerps the 0 to 360 angles that eulerAngles returns, so going from 350
			// to 10 degrees about y passes through 180 instead of crossing 0; setting
			// QuaternionLerp interpolates the rotations directly instead.
			transform.localRotation = quaternionLerp ? Quaternion.SlerpUnclamped(from, to, value) : Quaternion.Euler(Vector3.LerpUnclamped(from.eulerAngles, to.eulerAngles, value));
		}
	}
}
