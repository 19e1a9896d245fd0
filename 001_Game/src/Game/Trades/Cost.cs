/*
 * Base for a price that can be checked against the wallet and charged once. Apply runs ApplyOnce
 * only on its first call; later calls just log a warning.
 */
namespace Game.Trades
{
    public abstract class Cost
    {
        protected bool applied = false;

        public abstract bool CanAfford();

        public void Apply()
        {
            if (!applied)
            {
                ApplyOnce();
                applied = true;
            }
            else
            {
                UnityEngine.Debug.LogWarningFormat("Cost {0} already applied", GetType().Name);
            }
        }

        /// <summary>
        /// Returns this instance when it is a T, otherwise null. MultipleCost overrides this to
        /// search its parts.
        /// </summary>
        public virtual T Get<T>() where T : Cost
        {
            return this as T;
        }

        protected abstract void ApplyOnce();
    }
}
