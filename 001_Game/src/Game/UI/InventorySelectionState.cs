/*
 * Inventory selection modes. NONE is NORMAL under another name, with the same value.
 */
namespace Game.UI
{
    public enum InventorySelectionState
    {
        NORMAL,
        NONE = NORMAL,
        LOCATE,
        REPLACE
    }
}
