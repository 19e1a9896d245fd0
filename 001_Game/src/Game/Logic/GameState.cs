/*
 * Names the top-level states the game can be in.
 */
namespace Game.Logic
{
    public enum GameState
    {
        Loading,
        Home,
        Map,
        GamePlay,
        FreeMode,
        BaseBuilding,
        IslandMap
    }
}
