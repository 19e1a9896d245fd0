/*
 * Base reward. Apply has no once-only guard, and Get returns this as T, or null.
 */
namespace Game.Trades
{
    public abstract class Reward
    {
        public abstract void Apply();

        protected internal virtual T Get<T>() where T : Reward
        {
            return this as T;
        }
    }
}
