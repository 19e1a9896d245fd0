/*
 * Scales the transform's localScale from its value at Begin to a target; UIPopup uses it to grow
 * popups from zero when they open and to shrink them to zero when they close.
 */
using UnityEngine;

namespace Garvotor.Tweening
{
	public class TweenScale : Tweener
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

		public static TweenScale Begin(GameObject go, float duration, Vector3 value)
		{
			TweenScale tween = Begin<TweenScale>(go, duration);
			tween.from = go.transform.localScale;
			tween.to = value;
			return AppliedIfInstant(tween);
		}

		protected override void OnUpdate(float value)
		{
			transform.localScale = Vector3.LerpUnclamped(from, to, value);
		}
	}
}
