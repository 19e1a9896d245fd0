/*
 * Starts a position tween on the target GameObject. It then polls each frame until the duration
 * (default 1 second) has passed by Time.time, so the sub-task lasts at least as long as the tween.
 */
using System.Collections;
using System.Collections.Generic;
using Garvotor.Tasks;
using Garvotor.Tasks.Parameter;
using Garvotor.Tweening;
using UnityEngine;

namespace Game.Tasks.Effects
{
	public class TweenPositionSubTask : AbstractSubTask
	{
		public TweenPositionSubTask(Dictionary<string, ITaskParameter> parameters) : base(parameters) {}
		
		public override bool AtOnce() { return false;}

		public override IEnumerator Update()
		{
			float startTime = Time.time;

			GameObject target = GetParameterValue<GameObject>("target");
			Vector3 position = GetParameterValue<Vector3>("position");

			float duration = TryGetParameterValue<float>("duration", 1);

			Debug.LogFormat("Tween target {0}", target.name);
			TweenPosition.Begin(target, duration, position, true); 

			while( Time.time - startTime <= duration)
			{
				yield return null;
			}
		}
	}
}
