/*
 * Answers whether named features are switched on, using the feature set held in GameInstances.
 * Each helper below checks one fixed feature key.
 */
using Game.Facades;

namespace Game.Utils
{
    public class FeatureService : AbstractFacade<FeatureService>
    {
        public bool IsFeatureEnable(string name)
        {
            // The feature set is read on every call, so a later reassignment of availableFeatures
            // takes effect at once.
            var features = GameInstances.availableFeatures;
            // Until the feature set is assigned, every feature reads as off.
            return features != null && features.IsActive(name);
        }

        public bool IsTutorialEnabled() { return IsFeatureEnable("tutorial"); }
        public bool IsPowerUpsEnabled() { return IsFeatureEnable("powerUps"); }
        public bool IsDailyRewardEnabled() { return IsFeatureEnable("dailyReward"); }
        public bool IsPeriodicRewardEnabled() { return IsFeatureEnable("periodicReward"); }
        public bool IsRushModeEnabled() { return IsFeatureEnable("rushMode"); }
        public bool AreGameplayMechanicsEnabled() { return IsFeatureEnable("gameplayMechanics"); }
        public bool IsBannerAdsEnabled() { return IsFeatureEnable("bannerAds"); }
        public bool IsInterstitialAdsEnabled() { return IsFeatureEnable("interstitialAds"); }
        public bool IsVideoRewardsEnabled() { return IsFeatureEnable("videoRewards"); }
        public bool IsFreeSpotsEnabled() { return IsFeatureEnable("freeSpots"); }
        public bool IsHelpingHandEnabled() { return IsFeatureEnable("helpingHand"); }
        public bool IsFreeModeEnabled() { return IsFeatureEnable("freeMode"); }
        public bool IsAutoSelectColorEnabled() { return IsFeatureEnable("autoSelectColor"); }
        public bool IsHideEmptyModelsEnabled() { return IsFeatureEnable("hideEmptyModels"); }
        public bool IsPlatformHorizontalRotationEnabled() { return IsFeatureEnable("platformHorizontalRotation"); }
    }
}
