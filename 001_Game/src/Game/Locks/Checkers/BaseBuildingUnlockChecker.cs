/*
 * Unlock condition on the player's base. It holds only when each criterion the definition sets
 * matches the base facade: the inactive spot count, whether a patch is available to buy, and the
 * building state. A null criterion is skipped, so a definition with all three null always passes.
 */
using Garvotor.Locks;
using Garvotor.Locks.Checkers;
using Game.Facades;
using Game.Locks.Definitions;

namespace Game.Locks.Checkers
{
	public class BaseBuildingUnlockChecker : UnlockChecker<BaseBuildingUnlockDefinition>
	{
		protected override bool CheckCondition(BaseBuildingUnlockDefinition definition, IOperationContext context)
		{
			// Each helper returns true on a mismatch, and that mismatch fails the whole condition.
			if (CheckInactiveSpots(definition)) return false;
			if (CheckAvailablePatchToBuy(definition)) return false;
			if (CheckBaseBuildingState(definition)) return false;

			return true;
		}

		private bool CheckBaseBuildingState(BaseBuildingUnlockDefinition definition)
		{
			return definition.State != null && AbstractFacade<BaseFacade>.Instance.BaseBuildingState() != definition.State;
		}

		private bool CheckAvailablePatchToBuy(BaseBuildingUnlockDefinition definition)
		{
			return definition.AvailablePatchToBuy != null && !(AbstractFacade<BaseFacade>.Instance.HasAvailablePatchToBuy() == definition.AvailablePatchToBuy.Value);
		}

		private bool CheckInactiveSpots(BaseBuildingUnlockDefinition definition)
		{
			return definition.InactiveSpots != null && !(AbstractFacade<BaseFacade>.Instance.InactiveSpotsCount() == definition.InactiveSpots.Value);
		}
	}
}
