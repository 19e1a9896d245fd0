/*
 * Moves the GameObject's transform from its position at Begin to a target, in world or
 * parent-local coordinates.
 */
using UnityEngine;

namespace Garvotor.Tweening
{
	public class TweenPosition : Tweener
	{
		public Vector3 from;
		public Vector3 to;
		public bool worldSpace;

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

		public static TweenPosition Begin(GameObject go, float duration, Vector3 value, bool worldSpace = false)
		{
			TweenPosition tween = Begin<TweenPosition>(go, duration);
			tween.worldSpace = worldSpace;
			// The start is read in the same space OnUpdate writes, so world and local values never
			// mix; a child of a parent at (5,0,0) starts at local (0,0,0) but world (5,0,0).
			tween.from = worldSpace ? go.transform.position : go.transform.localPosition;
			tween.to = value;
			return AppliedIfInstant(tween);
		}

		protected override void OnUpdate(float value)
		{
			if (worldSpace)
				transform.position = Vector3.LerpUnclamped(from, to, value);
			else
				transform.localPosition = Vector3.LerpUnclamped(from, to, value);
		}
	}
}
