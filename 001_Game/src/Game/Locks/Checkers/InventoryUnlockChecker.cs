/*
 * Unlock condition that holds when the inventory item quantity is at least CountGreaterOrEqual,
 * and always when that field is null.
 */
using Garvotor.Locks;
using Garvotor.Locks.Checkers;
using Game.Facades;
using Game.Locks.Definitions;

namespace Game.Locks.Checkers
{
	public class InventoryUnlockChecker : UnlockChecker<InventoryUnlockDefinition>
	{
		protected override bool CheckCondition(InventoryUnlockDefinition definition, IOperationContext context)
		{
			if (CheckInventoryCount(definition)) return false;
			return true;
		}

		/// <summary>
		/// Returns true on failure: with a threshold of 5, a quantity of 4 returns true and blocks
		/// the unlock, while 5 passes.
		/// </summary>
		private bool CheckInventoryCount(InventoryUnlockDefinition definition)
		{
			var inventoryFacade = AbstractFacade<InventoryFacade>.Instance;
			return definition.CountGreaterOrEqual != null && inventoryFacade.GetInventoryItemsQuantity() < definition.CountGreaterOrEqual.Value;
		}
	}
}
