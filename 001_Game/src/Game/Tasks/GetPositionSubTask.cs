/*
 * Reads the world and local position of a target given as a Transform, Component or GameObject and
 * writes them to "position" and "localPosition".
 */
using System.Collections.Generic;
using System.Collections;
using JetBrains.Annotations;
using UnityEngine;

using Garvotor.Tasks;
using Garvotor.Tasks.Parameter;

namespace Game.Tasks
{

	[UsedImplicitly]
	public class GetPositionSubTask : AbstractSubTask
	{

		public GetPositionSubTask(Dictionary<string, ITaskParameter> parameters) : base(parameters) {}

		public override bool AtOnce()
		{
			return true;
		}

		public override IEnumerator Update()
		{
			object target = TryGetParameterValue<object>("target", null);
			Vector3 position = Vector3.zero;
			Vector3 localPosition = Vector3.zero;
			// A missing or null target writes Vector3.zero to both outputs.
			if( target != null )
			{
				Transform targetTransform = null;
				if( target is Transform )
				{
					targetTransform = target as Transform;
				}
				else if (target is Component)
				{
					targetTransform = (target as Component).transform;
				}
				else if (target is GameObject)
				{
					targetTransform = (target as GameObject).transform;
				}
				// Any other target type leaves targetTransform null, and these reads throw.
				position = targetTransform.position;
				localPosition = targetTransform.localPosition;
			}
	

			TrySetParameterValue("position", position);
			TrySetParameterValue("localPosition", localPosition);
			yield return null;
		}
	}
}
