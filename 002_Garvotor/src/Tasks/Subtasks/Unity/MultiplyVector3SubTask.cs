/*
 * Scales source by value per axis, not as a dot or cross product, and stores it in result. For
 * example, (2,3,4) times (1,0,0.5) gives (2,0,2).
 */
using UnityEngine;
using System.Collections;
using Garvotor.Tasks.Parameter;
using System.Collections.Generic;
using Garvotor.Utils.Assets;


namespace Garvotor.Tasks.Subtasks.Unity
{
	public class MultiplyVector3SubTask : AbstractSubTask
	{
		public MultiplyVector3SubTask (Dictionary<string, ITaskParameter> parameters) : base (parameters) {}


		public override bool AtOnce()
		{
			return true;
		}


		public override IEnumerator Update()
		{
			Vector3 source = GetParameterValue<Vector3>("source");
			Vector3 value = GetParameterValue<Vector3>("value");
			Vector3 result = new Vector3(source.x * value.x, source.y * value.y, source.z * value.z);

			SetParameterValue("result", result);

			yield return null;
		}
	}
}
