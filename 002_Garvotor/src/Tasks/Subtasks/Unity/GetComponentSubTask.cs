/*
 * Looks up a component, with its type resolved by name through ReflectionHelper, on the source
 * object or on a child reached by childPath, and stores it in output.
 */
using UnityEngine;
using System.Collections;
using Garvotor.Tasks.Parameter;
using System.Collections.Generic;
using Garvotor.Xml.Utils;


namespace Garvotor.Tasks.Subtasks.Unity
{
	public class GetComponentSubTask : AbstractSubTask
	{
		public GetComponentSubTask (Dictionary<string, ITaskParameter> parameters) : base (parameters) {}


		public override bool AtOnce()
		{
			return true;
		}


		public override IEnumerator Update()
		{
			object source = GetParameterValue<object>("source");
			string componentName = GetParameterValue<string>("componentName");
			string childPath = TryGetParameterValue<string>("childPath", null);

			GameObject targetGO = null;
			if (source is GameObject)
			{
				targetGO = source as GameObject;
			}
			else
			{
				targetGO = (source as Component).gameObject;
			}

			if (targetGO != null)
			{
				// Transform.Find takes a slash-separated path relative to the source, such as
				// "Body/Head". An unmatched path returns null, and reading .gameObject from it
				// then throws.
				if (!string.IsNullOrEmpty(childPath))
				{
					targetGO = targetGO.transform.Find(childPath).gameObject;
				}

				// GetComponentInChildren checks the object itself first, so output may be the
				// object's own component, or null when none matches.
				SetParameterValue("output", targetGO.GetComponentInChildren(ReflectionHelper.GetCustomType(componentName)));
			}

			yield return null;
		}
	}
}
