/*
 * Applies the single-component removal to every entry of sources. On each entry the first matching
 * component in its hierarchy is destroyed, so at most one component per source is removed.
 */
using UnityEngine;
using System.Collections;
using Garvotor.Tasks.Parameter;
using System.Collections.Generic;
using System;


namespace Garvotor.Tasks.Subtasks.Unity
{
	public class DestroyComponentsSubTask : AbstractSubTask
	{
		public DestroyComponentsSubTask (Dictionary<string, ITaskParameter> parameters) : base (parameters) {}


		public override bool AtOnce()
		{
			return true;
		}


		public override IEnumerator Update()
		{
			object[] objects = GetParameterValue<object[]>("sources");
			string componentName = GetParameterValue<string>("componentName");

			foreach (object source in objects)
			{
				Component component = null;
				// The type name is resolved again on every iteration. Each entry must be a
				// GameObject or a Component, since anything else reaches the Component cast.
				Type componentType = Type.GetType(componentName);

				if (source is GameObject)
				{
					component = (source as GameObject).GetComponentInChildren(componentType);
				}
				else
				{
					component = (source as Component).GetComponentInChildren(componentType);
				}

				if (component != null)
				{
					GameObject.Destroy(component);
				}
			}

			yield return null;
		}
	}
}
