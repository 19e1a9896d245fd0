/*
 * Turns the GameObject behind target on or off according to active. A Component target is replaced
 * by its GameObject first, and null or any other value does nothing.
 */
using UnityEngine;
using System.Collections;
using Garvotor.Tasks.Parameter;
using System.Collections.Generic;


namespace Garvotor.Tasks.Subtasks.Unity
{
	public class SetActiveSubTask : AbstractSubTask
	{
		public SetActiveSubTask (Dictionary<string, ITaskParameter> parameters) : base (parameters) {}


		public override bool AtOnce()
		{
			return true;
		}


		public override IEnumerator Update()
		{
			object target = TryGetParameterValue<object>("target", null);
			bool active = GetParameterValue<bool>("active");

			if (target != null)
			{
				if (target is Component)
				{
					target = (target as Component).gameObject;
				}

				// Deactivating also makes every child in that object's hierarchy inactive in the
				// hierarchy.
				if ((target as GameObject) != null)
				{
					(target as GameObject).SetActive(active);
				}
			}

			yield return null;
		}
	}
}
