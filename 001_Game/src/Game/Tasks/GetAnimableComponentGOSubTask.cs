/*
 * Looks up an animable component by id through the task-trigger manager. It writes whether the
 * component was found to "found" and, when found, writes its GameObject to "object".
 */
using System.Collections.Generic;
using System.Collections;
using Garvotor.Tasks;
using Garvotor.Tasks.Parameter;
using UnityEngine;
using Game.TaskTriggers;

namespace Game.Tasks
{
	public class GetAnimableComponentGOSubTask : AbstractSubTask
	{
		public GetAnimableComponentGOSubTask(Dictionary<string, ITaskParameter> parameters) : base(parameters) {}

		public override bool AtOnce()
		{
			return true;
		}

		public override IEnumerator Update()
		{
			string componentId = GetParameterValue<string>("componentId");
			IAnimableComponent animable = GameTaskTriggersManager.GetInstance().GetAnimableComponent(componentId);
			if (animable != null)
			{
				TrySetParameterValue("found", true);
				TrySetParameterValue("object", animable.GetGameObject());
			}
			else
			{
				// On a miss only "found" is written, so "object" keeps whatever it held before.
				TrySetParameterValue("found", false);
			}

			yield return null;
		}
	}
}
