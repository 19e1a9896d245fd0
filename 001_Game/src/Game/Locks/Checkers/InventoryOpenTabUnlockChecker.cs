/*
 * Unlock condition that holds when an InventoryPopup is among the UI manager's active popups and
 * its active tab mode equals the definition's TabName, parsed as an
 * InventoryTabModesContainer.TabMode. It fails when no such popup is open.
 */
using System.Linq;
using Garvotor.Locks;
using Garvotor.Locks.Checkers;
using Garvotor.UI;
using Garvotor.Utils;
using Game.Locks.Definitions;
using Game.UI;

namespace Game.Locks.Checkers
{
	public class InventoryOpenTabUnlockChecker : UnlockChecker<InventoryOpenTabUnlockDefinition>
	{
		protected override bool CheckCondition(InventoryOpenTabUnlockDefinition definition, IOperationContext context)
		{
			// The exact-type match leaves out subclasses of InventoryPopup, and the first matching
			// popup is used.
			var inventoryPopup = MonoBehaviourSingleton<UIManager>.Instance.GetActivePopups()
				.FirstOrDefault(popUp => popUp.GetType() == typeof(InventoryPopup)) as InventoryPopup;
			
			if (inventoryPopup != null)
			{
				// Enum.Parse is case-sensitive here and throws if TabName names no TabMode member.
				var requiredMode = (InventoryTabModesContainer.TabMode)System.Enum.Parse(typeof(InventoryTabModesContainer.TabMode), definition.TabName);
				return requiredMode == inventoryPopup.GetActiveTabMode();
			}
			
			return false;
		}

		/// <summary>
		/// Runs the same test as CheckCondition for a given tab name, but First throws, rather than
		/// returning false, when no inventory popup is active.
		/// </summary>
		private bool IsActiveSubTab(string tabName)
		{
			var inventoryPopup = MonoBehaviourSingleton<UIManager>.Instance.GetActivePopups().First(
						popUp => popUp.GetType() == typeof(InventoryPopup)) as InventoryPopup;
			var requiredMode = (InventoryTabModesContainer.TabMode)System.Enum.Parse(typeof(InventoryTabModesContainer.TabMode), tabName);
			
			return (inventoryPopup != null && requiredMode == inventoryPopup.GetActiveTabMode());
		}
		
	}
}
