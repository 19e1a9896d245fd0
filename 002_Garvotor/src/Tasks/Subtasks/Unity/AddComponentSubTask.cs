/*
 * Adds a component to the GameObject behind the target parameter, with the component type resolved
 * from componentName through ReflectionHelper.
 */
using UnityEngine;
using System.Collections;
using Garvotor.Tasks.Parameter;
using System.Collections.Generic;
using System;
using Garvotor.Xml.Utils;


namespace Garvotor.Tasks.Subtasks.Unity
{
	public class AddComponentSubTask : AbstractSubTask
	{
		public AddComponentSubTask (Dictionary<string, ITaskParameter> parameters) : base (parameters) {}


		public override bool AtOnce()
		{
			return true;
		}


		public override IEnumerator Update()
		{
			object target = GetParameterValue<object>("target");
			var componentName = GetParameterValue<string>("componentName");

			// Accepts a GameObject, a Transform or any other Component, and each yields the same
			// GameObject; null or any other type leaves targetGO null and leads to the
			// ArgumentException below.
			GameObject targetGO = null;
			if (target is GameObject)
			{
				targetGO = (GameObject) target;
			}
			else if (target is Transform)
			{
				targetGO = ((Transform) target).gameObject;
			}
			else if (target is Component)
			{
				targetGO = ((Component) target).gameObject;
			}

			if (targetGO == null)
			{
				throw new ArgumentException(
					string.Format("Target GameObject not found."));
			}

			targetGO.AddComponent(ReflectionHelper.GetCustomType(componentName));

			yield return null;
		}
	}
}
