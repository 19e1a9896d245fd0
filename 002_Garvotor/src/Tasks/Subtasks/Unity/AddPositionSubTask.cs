/*
 * Offsets the Vector3 stored in the target parameter by value and writes the sum back to target,
 * so later steps that read target see the moved position.
 */
using UnityEngine;
using System.Collections;
using Garvotor.Tasks.Parameter;
using System.Collections.Generic;


namespace Garvotor.Tasks.Subtasks.Unity
{
	public class AddPositionSubTask : AbstractSubTask
	{
		public AddPositionSubTask (Dictionary<string, ITaskParameter> parameters) : base (parameters) {}


		public override bool AtOnce()
		{
			return true;
		}


		public override IEnumerator Update()
		{
			var target = GetParameterValue<Vector3>("target");
			var value = GetParameterValue<Vector3>("value");
		    

			SetParameterValue("target", target + value);

			yield return null;
		}
	}
}
