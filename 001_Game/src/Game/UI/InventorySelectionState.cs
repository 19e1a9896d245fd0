namespace Game.UI
{
    public enum InventorySelectionState
    {
        NONE,
        NORMAL,
        LOCATE,
        REPLACE
    }
}
