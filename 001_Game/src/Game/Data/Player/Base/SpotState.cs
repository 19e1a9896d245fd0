/*
 * Spot states: None for an empty spot, Productive once a model is placed.
 */
namespace Game.Data.Player.Base
{
    public enum SpotState
    {
        None,
        Productive
    }
}
