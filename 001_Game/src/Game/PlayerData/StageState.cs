/*
 * Progress states for a stage; stages without a stored state start Deactivated.
 */
namespace Game.PlayerData
{
    public enum StageState
    {
        Deactivated,
        Activated,
        Completed
    }
}
