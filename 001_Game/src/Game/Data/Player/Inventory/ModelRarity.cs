/*
 * Names five rarity grades that an inventory model can carry.
 */
namespace Game.Data.Player.Inventory
{
    public enum ModelRarity
    {
        COMMON,
        RARE,
        EXCEPTIONAL,
        SHINY,
        PERSONAL
    }
}
