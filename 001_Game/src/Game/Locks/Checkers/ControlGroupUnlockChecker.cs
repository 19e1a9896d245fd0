/*
 * Unlock condition that holds only when the definition's GroupId equals the player's segment from
 * the player facade.
 */
using Garvotor.Locks;
using Garvotor.Locks.Checkers;
using Game.Facades;
using Game.Locks.Definitions;

namespace Game.Locks.Checkers
{
	public class ControlGroupUnlockChecker : UnlockChecker<ControlGroupUnlockDefinition>
    {
		protected override bool CheckCondition(ControlGroupUnlockDefinition definition, IOperationContext context)
		{
			if (definition.GroupId != AbstractFacade<PlayerFacade>.Instance.GetSegment()) return false;

			return true;
		}
    }
}
