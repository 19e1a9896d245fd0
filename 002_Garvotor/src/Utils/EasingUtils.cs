/*
 * Blends between two values through an easing curve; EaseOutQuad maps 0.5 to 0.75.
 */
using System;

public static class EasingUtils
{
	public static float Tween(float from, float to, float t, Func<float, float> easing)
	{
		return from + (to - from) * easing(t);
	}

	public static class Float
	{
		public static float EaseOutQuad(float t)
		{
			return t * (2f - t);
		}
	}
}
