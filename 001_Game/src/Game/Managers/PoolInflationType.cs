namespace Game.Managers
{
    public enum PoolInflationType
    {
        INCREMENT
    }
}
