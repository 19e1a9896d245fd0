/*
 * Copies the element at index from the array parameter into result, and leaves result untouched
 * when the index is past the end.
 */
using UnityEngine;
using System.Collections;
using Garvotor.Tasks.Parameter;
using System.Collections.Generic;
using Garvotor.Xml.Utils;


namespace Garvotor.Tasks.Subtasks.Unity
{
	public class GetArrayObjectSubTask : AbstractSubTask
	{
		public GetArrayObjectSubTask (Dictionary<string, ITaskParameter> parameters) : base (parameters) {}


		public override bool AtOnce()
		{
			return true;
		}


		public override IEnumerator Update()
		{
			var array = GetParameterValue<object[]>("array");
			var index = GetParameterValue<int>("index");

			// Only the upper bound is checked. For example, an array of length 3 accepts indices 0
			// to 2 and skips 3.
			if (index < array.Length)
			{
				TrySetParameterValue("result", array[index]);
			}

			yield return null;
		}
	}
}
