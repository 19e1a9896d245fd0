/*
 * Decides whether a main-screen tab counts as open. The tab name is compared case-insensitively
 * with two MainScreenTab values. The inventory tab passes when an inventory popup is active. The
 * main tab passes when the base-building screen is active and showing its map. Any other name
 * returns false.
 */
using System.Linq;
using Garvotor.Locks;
using Garvotor.Locks.Checkers;
using Garvotor.UI;
using Garvotor.Utils;
using Game.Locks.Definitions;

namespace Game.Locks.Checkers
{
    public class OpenTabUnlockChecker : UnlockChecker<OpenTabUnlockDefinition>
    {
        protected override bool CheckCondition(OpenTabUnlockDefinition definition, IOperationContext context)
        {
            // Fetched before the branch although only the main-tab case reads it.
            var baseBuildingScreen = MonoBehaviourSingleton<UIManager>.Instance.GetActiveScreen<Game.UI.BaseBuildingScreen>("BaseBuildingScreen");
            if (definition.TabName.ToLower() == Game.UI.MainScreenTab.INVENTORY.ToString().ToLower())
            {
                var activePopups = MonoBehaviourSingleton<UIManager>.Instance.GetActivePopups();
                // GetType equality matches only InventoryPopup itself, not a subclass of it.
                return(activePopups.Any(popUp => popUp.GetType() == typeof(Game.UI.InventoryPopup)));
            }
            else if (definition.TabName.ToLower() == Game.UI.MainScreenTab.MAIN.ToString().ToLower())
            {
                return (baseBuildingScreen != null && baseBuildingScreen.IsMapActive);
            }
            return false;
        }
    }
}
