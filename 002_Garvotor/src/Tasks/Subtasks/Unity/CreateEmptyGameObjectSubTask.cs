/*
 * Creates a new empty GameObject named by the name parameter and sets its local position and
 * scale. It publishes the object's Transform as output, then parents it under source when one is
 * given.
 */
using UnityEngine;
using System.Collections;
using Garvotor.Tasks.Parameter;
using System.Collections.Generic;

namespace Garvotor.Tasks.Subtasks.Unity
{
	public class CreateEmptyGameObjectSubTask : AbstractSubTask
	{
		public CreateEmptyGameObjectSubTask (Dictionary<string, ITaskParameter> parameters) : base (parameters) {}


		public override bool AtOnce()
		{
			return true;
		}


		public override IEnumerator Update()
		{
			object source = TryGetParameterValue<object>("source", null);
			GameObject go = new GameObject(TryGetParameterValue<string>("name", "_noname"));
			go.transform.localPosition = TryGetParameterValue<Vector3>("position", Vector3.zero);
			go.transform.localScale = TryGetParameterValue<Vector3>("scale", Vector3.one);
			SetParameterValue("output", go.transform);

			if (source != null)
			{
				if (source is GameObject)
				{
					UnityUtils.AttachToParent(go.transform, (source as GameObject).transform);
				}
				else
				{
					UnityUtils.AttachToParent(go.transform, (source as Component).transform);
				}
			}

			yield return null;
		}
	}
}
