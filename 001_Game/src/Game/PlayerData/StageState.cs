namespace Game.PlayerData
{
    public enum StageState
    {
        Inactive,
        Unlocked,
        Deactivated,
        Active,
        Activated,
        Completed
    }
}
