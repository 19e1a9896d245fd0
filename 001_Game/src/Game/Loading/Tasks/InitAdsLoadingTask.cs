using System.Collections;
using System.Collections.Generic;
using Garvotor.Ads.Framework;
using Garvotor.Game.VideoAds;
using Garvotor.Utils;
using Garvotor.Utils.Assets;
using Game.Facades;
using Game.Settings;
using Game.Utils;
using UnityEngine;

using AdsManager = Garvotor.Game.VideoAds.AdsManager;
using Object = UnityEngine.Object;

namespace Game.Loading.Tasks
{
    /// <summary>
    /// Creates the persistent ads manager from its prefab, then loads the ad config for the current
    /// profile. If the config loads, it initializes the manager with the ad types the feature
    /// service enables and requests a banner. The prod and preprod profiles use the prod config,
    /// and every other profile uses the test one. A missing config file is logged and leaves the
    /// manager uninitialized.
    /// </summary>
    public class InitAdsLoadingTask : LoadingTask
    {
        /// <summary>
        /// Assigned once in Update and read there only.
        /// </summary>
        private Garvotor.Ads.Framework.Config config;

        public InitAdsLoadingTask(float weight = DefaultWeight) : base(weight)
        {
        }

        protected override IEnumerator Update()
        {
            var obj = AssetsManager.LoadPrefab("Prefabs/Managers/AdsManager");
            var instance = Object.Instantiate(obj);
            // Keeps the manager alive across scene loads.
            Object.DontDestroyOnLoad(instance);

            // One frame passes between instantiating the manager and calling Init on the
            // singleton.
            yield return null;

            config = LoadConfig();

            if (config != null)
            {
                MonoBehaviourSingleton<AdsManager>.Instance.Init(config, GetAllowedAds());
                // The banner id is passed exactly as written, braces included.
                MonoBehaviourSingleton<AdsManager>.Instance.RequestBanner("banner{platform}");
            }
            
            yield return null;
        }

        private List<AdsManager.AdType> GetAllowedAds()
        {
            // Filled in the order banner, interstitial, video reward; the list is empty if no
            // feature is enabled.
            var result = new List<AdsManager.AdType>();

            TryAddBanner(result);
            TryAddInterstitial(result);
            TryAddVideoRewards(result);

            return result;
        }

        private void TryAddVideoRewards(List<AdsManager.AdType> allowedTypes)
        {
            if(FeatureService.Instance.IsVideoRewardsEnabled())
                allowedTypes.Add(AdsManager.AdType.VideoReward);
        }

        private void TryAddInterstitial(List<AdsManager.AdType> allowedTypes)
        {
            if(FeatureService.Instance.IsInterstitialAdsEnabled())
                allowedTypes.Add(AdsManager.AdType.Interstitial);
        }

        private void TryAddBanner(List<AdsManager.AdType> allowedTypes)
        {
            if (FeatureService.Instance.IsBannerAdsEnabled())
                allowedTypes.Add(AdsManager.AdType.Banner);
        }

        private Garvotor.Ads.Framework.Config LoadConfig()
        {
            var path = "Data/ads-config-";
            var profile = GameSettings.Profile.ToString().ToLower();
            // Example: Profile.Local lowercases to "local", which selects "Data/ads-config-test".
            if (profile == "prod" || profile == "preprod")
            {
                path += "prod";
            }
            else
            {
                path += "test";
            }

            var textAsset = AssetsManager.Load<TextAsset>(path);
            if (textAsset == null)
            {
                Debug.LogErrorFormat("File {0} not found", path);
                return null;
            }

            var content = textAsset.text;
            return ConfigParser.Parse(content);
        }
    }
}
