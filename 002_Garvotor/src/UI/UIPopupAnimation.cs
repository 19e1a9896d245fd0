/*
 * Intro and outro tween durations; zero skips that animation.
 */
using System;

namespace Garvotor.UI
{
	[Serializable]
	public class UIPopupAnimation
	{
		public float IntroDuration = 0.25f;
		public float OutroDuration = 0.15f;
	}
}
