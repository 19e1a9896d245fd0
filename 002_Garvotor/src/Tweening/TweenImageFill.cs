/*
 * Animates an Image's fillAmount between explicit start and end values; Begin applies the start
 * fill at once through OnUpdate(0), and to defaults to a full fill of 1.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Garvotor.Tweening
{
	public class TweenImageFill : Tweener
	{
		public float from;
		public float to = 1f;

		public static TweenImageFill Begin(GameObject go, float duration, float fromFill, float toFill)
		{
			TweenImageFill tween = Begin<TweenImageFill>(go, duration);
			tween.from = fromFill;
			tween.to = toFill;
			tween.OnUpdate(0f);
			return tween;
		}

		protected override void OnUpdate(float value)
		{
			GetComponent<Image>().fillAmount = Mathf.LerpUnclamped(from, to, value);
		}
	}
}
