/*
 * The two tabs of the main screen: main and inventory.
 */
namespace Game.UI
{
    public enum MainScreenTab
    {
        MAIN,
        INVENTORY
    }
}
