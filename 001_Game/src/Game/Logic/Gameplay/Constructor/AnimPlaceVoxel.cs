/*
 * Plays a one-shot placement pop: the object is switched on at unit scale and tweened to 1.2 over
 * 0.3 seconds. When the tween ends, the stored callback runs and the object hides itself.
 */
using System;
using Garvotor.Tweening;
using UnityEngine;

namespace Game.Logic.Gameplay.Constructor
{
	public class AnimPlaceVoxel : MonoBehaviour
	{
		Action onAnimInCompleted;

		public void Animate(Action _onAnimInCompleted)
		{
			onAnimInCompleted = _onAnimInCompleted;
			gameObject.SetActive (true);
			transform.localScale = Vector3.one;
			TweenScale.Begin (gameObject, 0.3f, new Vector3(1.2f,1.2f,1.2f)).
				SetOnFinished(FinishAnimation);
		}

		void FinishAnimation()
		{
			onAnimInCompleted.Invoke ();
			gameObject.SetActive (false);
		}
	}
}
