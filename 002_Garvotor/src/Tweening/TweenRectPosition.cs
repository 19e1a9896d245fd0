/*
 * Animates a RectTransform's anchoredPosition from its value at Begin to a target.
 */
using UnityEngine;

namespace Garvotor.Tweening
{
	public class TweenRectPosition : Tweener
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

		public static TweenRectPosition Begin(GameObject go, float duration, Vector3 value)
		{
			TweenRectPosition tween = Begin<TweenRectPosition>(go, duration);
			// anchoredPosition is two-dimensional: the cast sets z to 0, and OnUpdate drops the z
			// of the lerped value when it writes it back, so a target z has no effect.
			tween.from = (Vector3)go.GetComponent<RectTransform>().anchoredPosition;
			tween.to = value;
			return AppliedIfInstant(tween);
		}

		protected override void OnUpdate(float value)
		{
			GetComponent<RectTransform>().anchoredPosition = Vector3.LerpUnclamped(from, to, value);
		}
	}
}
