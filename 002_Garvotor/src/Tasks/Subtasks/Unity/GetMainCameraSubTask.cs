/*
 * Publishes Camera.main, the first enabled camera tagged MainCamera, under camera. When no such
 * camera exists, the stored value is null.
 */
using UnityEngine;
using System.Collections;
using Garvotor.Tasks.Parameter;
using System.Collections.Generic;


namespace Garvotor.Tasks.Subtasks.Unity
{
	public class GetMainCameraSubTask : AbstractSubTask
	{
		public GetMainCameraSubTask (Dictionary<string, ITaskParameter> parameters) : base (parameters) {}


		public override bool AtOnce()
		{
			return true;
		}


		public override IEnumerator Update()
		{
			TrySetParameterValue("camera", Camera.main);

			yield return null;
		}
	}
}
