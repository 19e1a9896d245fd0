/*
 * Unlock condition on a per-trigger counter kept in player preferences under "taskTrigger-" plus
 * the trigger id; an unset counter reads as 0. The condition holds when the counter equals
 * IsEquals and is below IsLowerThan, with each test applied only if that field is set.
 */
using Garvotor.Locks;
using Garvotor.Locks.Checkers;
using Garvotor.Locks.Definitions;
using Game.Facades;
using UnityEngine;

namespace Game.Locks.Checkers
{
	public class GameTaskTriggerIdUnlockChecker : UnlockChecker<TaskTriggerIdUnlockDefinition>
	{
		protected override bool CheckCondition(TaskTriggerIdUnlockDefinition definition, IOperationContext context)
		{
			if ((definition == null) && AbstractFacade<PlayerFacade>.Instance != null && AbstractFacade<PlayerFacade>.Instance.GetPreferences() != null)
			{
				return false;
			}

			int isEqualComparation = AbstractFacade<PlayerFacade>.Instance.GetPreferences().GetInt("taskTrigger-" + definition.TaskTriggerId) ?? 0;

			if (definition.IsEquals != null)
			{
				if (isEqualComparation != definition.IsEquals) return false;
			}

			// For example, with a counter of 2, IsLowerThan 3 passes and IsLowerThan 2 fails.
			if (definition.IsLowerThan != null)
				if (isEqualComparation >= definition.IsLowerThan)
					return false;

			return true;
		}
	}
}
