/*
 * A MonoBehaviour base for tweens: it moves a progress factor between 0 and 1 each frame and hands
 * the eased value to the subclass's OnUpdate. Begin fetches or adds the component and resets it to
 * play forward once; the fluent setters then adjust easing, style, delay and a finish callback,
 * and Play runs it either way. Update waits out the delay, advances by deltaTime over duration,
 * bounces in PingPong style or, in Once style, stops at the end, disables the component and calls
 * onFinished.
 */
using System;
using UnityEngine;

namespace Garvotor.Tweening
{
	public abstract class Tweener : MonoBehaviour
	{
		public enum Method
		{
			Linear,
			EaseIn,
			EaseOut,
			EaseInOut,
			BackIn,
			BackOut,
			BounceIn
		}

		public enum Style
		{
			Once,
			PingPong
		}

		public Method method = Method.Linear;
		public Style style = Style.Once;
		public float duration = 1f;
		public float delay;
		public Action onFinished;

		/// <summary>
		/// Raw progress; Update clamps it before easing.
		/// </summary>
		private float factor;
		/// <summary>
		/// +1 plays forward, -1 backward; PingPong flips it at each end.
		/// </summary>
		private float direction = 1f;
		private float delayLeft;
		/// <summary>
		/// Set by Begin or Play so Start doesn't overwrite delayLeft of a tween already set up.
		/// </summary>
		private bool started;

		public float Duration
		{
			get { return duration; }
		}

		public static T Begin<T>(GameObject go, float duration) where T : Tweener
		{
			T tween = go.GetComponent<T>();
			if (tween == null)
			{
				tween = go.AddComponent<T>();
			}
			tween.duration = duration;
			tween.style = Style.Once;
			tween.delay = 0f;
			tween.onFinished = null;
			tween.factor = 0f;
			tween.direction = 1f;
			tween.delayLeft = 0f;
			tween.started = true;
			tween.enabled = true;
			return tween;
		}

		/// <summary>
		/// With zero or negative duration the end value is applied at once and the component
		/// disabled; onFinished is not called on this path.
		/// </summary>
		protected static T AppliedIfInstant<T>(T tween) where T : Tweener
		{
			if (tween.duration <= 0f)
			{
				tween.OnUpdate(1f);
				tween.enabled = false;
			}
			return tween;
		}

		public Tweener SetPlayMethod(Method playMethod)
		{
			method = playMethod;
			return this;
		}

		public Tweener SetPlayStyle(Style playStyle)
		{
			style = playStyle;
			return this;
		}

		public Tweener SetOnFinished(Action callback)
		{
			onFinished = callback;
			return this;
		}

		/// <summary>
		/// Sets delayLeft too, so the delay applies to the run Begin already started.
		/// </summary>
		public Tweener SetDelay(float seconds)
		{
			delay = seconds;
			delayLeft = seconds;
			return this;
		}

		public void Play(bool forward)
		{
			direction = forward ? 1f : -1f;
			// Restarts from 0 when playing forward from the end, or from 1 when reversing from the
			// start; otherwise continues from the current factor.
			if (forward && factor >= 1f) factor = 0f;
			if (!forward && factor <= 0f) factor = 1f;
			delayLeft = delay;
			started = true;
			enabled = true;
		}

		public void PlayForward()
		{
			Play(true);
		}

		public void PlayReverse()
		{
			Play(false);
		}

		protected virtual void Start()
		{
			if (!started)
			{
				delayLeft = delay;
				started = true;
			}
		}

		protected virtual void Update()
		{
			float delta = Time.deltaTime;
			if (delayLeft > 0f)
			{
				delayLeft -= delta;
				if (delayLeft > 0f) return;
				// The overshoot past the delay counts as progress: delayLeft 0.01 and delta 0.016
				// leave 0.006 s of movement this frame.
				delta = -delayLeft;
				delayLeft = 0f;
			}
			// Progress per frame is delta over duration, e.g. 0.5 s of a 2 s tween adds 0.25; a
			// zero duration steps a whole unit.
			factor += (duration > 0f ? delta / duration : 1f) * direction;
			bool finished = false;
			if (style == Style.PingPong)
			{
				if (factor > 1f)
				{
					// Reflects the overshoot: factor 1.1 becomes 0.9 and the direction turns.
					factor = 2f - factor;
					direction = -direction;
				}
				else if (factor < 0f)
				{
					factor = -factor;
					direction = -direction;
				}
			}
			else if ((direction > 0f && factor >= 1f) || (direction < 0f && factor <= 0f))
			{
				// Clamped so a later Play finds exactly 0 or 1 and restarts from the start.
				factor = Mathf.Clamp01(factor);
				finished = true;
			}
			// PingPong never sets finished, so it runs until disabled from outside.
			OnUpdate(Ease(Mathf.Clamp01(factor)));
			if (finished)
			{
				// Disabled before the callback, so onFinished can call Play and leave the tween
				// running.
				enabled = false;
				if (onFinished != null)
				{
					onFinished();
				}
			}
		}

		/// <summary>
		/// Maps progress t in 0..1 to eased progress; each curve gives 0 at 0 and 1 at 1, while
		/// BackIn dips below 0 and BackOut rises above 1 in between.
		/// </summary>
		private float Ease(float t)
		{
			switch (method)
			{
				case Method.EaseIn:
					return 1f - Mathf.Sin(0.5f * Mathf.PI * (1f - t));
				case Method.EaseOut:
					return Mathf.Sin(0.5f * Mathf.PI * t);
				case Method.EaseInOut:
					return t - Mathf.Sin(t * 2f * Mathf.PI) / (2f * Mathf.PI);
				case Method.BackIn:
					return t * t * (2.70158f * t - 1.70158f);
				case Method.BackOut:
					t -= 1f;
					return t * t * (2.70158f * t + 1.70158f) + 1f;
				case Method.BounceIn:
					return 1f - BounceOut(1f - t);
				default:
					return t;
			}
		}

		/// <summary>
		/// Four parabolic arcs: the first rises from 0 to 1 at t = 1/2.75, then smaller arcs dip to
		/// 0.75, 0.9375 and 0.984375 before ending at 1 when t is 1.
		/// </summary>
		private static float BounceOut(float t)
		{
			if (t < 1f / 2.75f) return 7.5625f * t * t;
			if (t < 2f / 2.75f)
			{
				t -= 1.5f / 2.75f;
				return 7.5625f * t * t + 0.75f;
			}
			if (t < 2.5f / 2.75f)
			{
				t -= 2.25f / 2.75f;
				return 7.5625f * t * t + 0.9375f;
			}
			t -= 2.625f / 2.75f;
			return 7.5625f * t * t + 0.984375f;
		}

		protected abstract void OnUpdate(float value);
	}
}
