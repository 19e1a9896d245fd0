/*
 * Loads an asset through AssetsManager and stores it under resource, throwing when nothing is
 * found.
 */
using UnityEngine;
using System.Collections;
using Garvotor.Tasks.Parameter;
using System.Collections.Generic;
using System;
using Garvotor.Utils.Assets;


namespace Garvotor.Tasks.Subtasks.Unity
{
	public class LoadResourceSubTask : AbstractSubTask
	{
		public LoadResourceSubTask (Dictionary<string, ITaskParameter> parameters) : base (parameters) {}


		public override bool AtOnce()
		{
			return true;
		}


		public override IEnumerator Update()
		{
			string resourceName = GetParameterValue<string>("resourceName");
			// The extension is fixed, so a resourceName of "Enemies/Orc" is looked up as
			// "Enemies/Orc.prefab".
			string resourceExtension = "prefab";
			object resource = AssetsManager.Load<UnityEngine.Object>(resourceName + "." + resourceExtension);

			if (resource == null)
			{
				Debug.LogError("TODO: add resource extension param");
				// The exception names both the path and the owning task.
				throw new NullReferenceException(string.Format("Can't load a resource with the path [{0}] - for task: [{1}]", resourceName, Owner));
			}

			SetParameterValue("resource", resource);

			yield return null;
		}
	}
}
