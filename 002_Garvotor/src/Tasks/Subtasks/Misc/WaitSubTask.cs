/*
 * Holds a task step for the duration parameter, measured in seconds of scaled game time and
 * checked once per frame.
 */
using UnityEngine;
using System.Collections;
using Garvotor.Tasks.Parameter;
using System.Collections.Generic;


namespace Garvotor.Tasks.Subtasks.Misc
{
	public class WaitSubTask : AbstractSubTask
	{
		public WaitSubTask (Dictionary<string, ITaskParameter> parameters) : base (parameters) {}

		private static int id = 0;
		private float duration;
		public override IEnumerator Update()
		{
			float startTime = Time.time;
			duration = GetParameterValue<float>("duration");
            id++;

			// Because the test uses <=, the loop yields at least once even with a duration of
			// zero, since Time.time does not change within a frame.
			while (Time.time - startTime <= duration)
			{
				yield return null;
			}
		}
	}
}
