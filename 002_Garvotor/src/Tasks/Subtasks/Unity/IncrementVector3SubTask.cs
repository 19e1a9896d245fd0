/*
 * Adds increment to source component by component and stores the sum in result, so (1,2,3) plus
 * (0,1,-1) gives (1,3,2). source itself is left unchanged.
 */
using UnityEngine;
using System.Collections;
using Garvotor.Tasks.Parameter;
using System.Collections.Generic;
using Garvotor.Utils.Assets;


namespace Garvotor.Tasks.Subtasks.Unity
{
	public class IncrementVector3SubTask : AbstractSubTask
	{
		public IncrementVector3SubTask (Dictionary<string, ITaskParameter> parameters) : base (parameters) {}


		public override bool AtOnce()
		{
			return true;
		}


		public override IEnumerator Update()
		{
			Vector3 source = GetParameterValue<Vector3>("source");
			Vector3 increment = GetParameterValue<Vector3>("increment");
			Vector3 result = source + increment;

			SetParameterValue("result", result);

			yield return null;
		}
	}
}
