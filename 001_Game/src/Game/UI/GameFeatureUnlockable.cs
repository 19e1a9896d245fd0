/*
 * Names two unlockable game features: free mode and the island.
 */
namespace Game.UI
{
    public enum GameFeatureUnlockable
    {
        FreeModeUnlocked,
        IslandUnlocked
    }
}
