/*
 * Holds a task step for the number of frames given in the frames parameter, resuming at the end of
 * each frame; zero or a negative count finishes without yielding.
 */
using UnityEngine;
using System.Collections;
using Garvotor.Tasks.Parameter;
using System.Collections.Generic;


namespace Garvotor.Tasks.Subtasks.Misc
{
	public class WaitFramesSubTask : AbstractSubTask
	{
		public WaitFramesSubTask (Dictionary<string, ITaskParameter> parameters) : base (parameters) {}


		public override IEnumerator Update()
		{
			int frames = GetParameterValue<int>("frames");

			for (int i = 0; i < frames; i++)
			{
				yield return new WaitForEndOfFrame();
			}
		}
	}
}
