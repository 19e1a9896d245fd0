/*
 * Counts pending ads in the shared game storage under one key. The value is read afresh on each
 * call and is 0 when the key is unset. Decrement writes only when the count is above zero, so this
 * class never takes it below zero.
 */
using Game.Utils;

namespace Game.Data.Player
{
    public class PendingAdsService
    {
        private const string Key = "PENDING_ADS";

        public int GetPendingAdsCount()
        {
            return GameInstances.storage.GetInt(Key, 0);
        }

        public bool HasPendingAds()
        {
            return GetPendingAdsCount() > 0;
        }

        public void IncrementPendingAds()
        {
            GameInstances.storage.SetInt(Key, GetPendingAdsCount() + 1);
        }

        public void DecrementPendingAds()
        {
            if (HasPendingAds())
                GameInstances.storage.SetInt(Key, GetPendingAdsCount() - 1);
        }
    }
}
