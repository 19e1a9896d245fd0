/*
 * Names the two kinds of model an inventory entry can be.
 */
namespace Game.Data.Player.Inventory
{
    public enum ModelType
    {
        HYPERCUBE,
        PERSONAL
    }
}
