/*
 * Holds a task step, one frame per yield, until the FlagTrigger in the flagTrigger parameter has
 * its Flag set; a missing or non-FlagTrigger value makes it finish at once.
 */
using UnityEngine;
using System.Collections;
using Garvotor.Tasks.Parameter;
using System.Collections.Generic;


namespace Garvotor.Tasks.Subtasks.Misc
{
	public class WaitForTriggerSubTask : AbstractSubTask
	{
		public WaitForTriggerSubTask (Dictionary<string, ITaskParameter> parameters) : base (parameters) {}


		public override IEnumerator Update()
		{
			FlagTrigger trigger = TryGetParameterValue<object>("flagTrigger", null) as FlagTrigger;

			if (trigger != null)
			{
				while (trigger.Flag == false)
				{
					yield return null;
				}
			}
		}
	}
}
