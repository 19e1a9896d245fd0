namespace Game.UI
{
    public enum InventorySelectionState
    {
        NORMAL,
        NONE,
        LOCATE,
        REPLACE
    }
}
