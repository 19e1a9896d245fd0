/*
 * Three progress states an island can be in for the player.
 */
namespace Game.PlayerData
{
    public enum IslandState
    {
        Available,
        Activated,
        Completed
    }
}
