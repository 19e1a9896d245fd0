/*
 * Unlock condition that never holds: CheckCondition returns false for every definition and
 * context.
 */
using Garvotor.Locks;
using Garvotor.Locks.Checkers;
using Game.Locks.Definitions;

namespace Game.Locks.Checkers
{
	public class DeepLinkUnlockChecker : UnlockChecker<DeepLinkUnlockDefinition>
	{
		protected override bool CheckCondition(DeepLinkUnlockDefinition definition, IOperationContext context)
		{
			return false;
		}
	}
}
