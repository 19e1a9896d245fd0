/*
 * Popup parameters carrying the inventory selection state; InventoryPopup falls back to NONE for
 * any other parameters.
 */
using Garvotor.UI;

namespace Game.UI
{
    public class InventoryPopUpParamenters : UIPopupParameters
    {
        public InventoryPopUpParamenters(InventorySelectionState inventorySelectionState)
        {
            InventorySelectionState = inventorySelectionState;
        }

        public InventorySelectionState InventorySelectionState { get; private set; }
    }
}
