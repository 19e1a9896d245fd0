using System;
using System.Collections.Generic;
using System.IO;
using Garvotor.Ads.Formats;
using Garvotor.Ads.Framework;
using Garvotor.Ads.Framework.Exceptions;
using Garvotor.Ads.GoogleMobileAds;
using Garvotor.Ads.IronSource;
using Garvotor.Game.VideoAds;
using Game.Utils;
using GoogleMobileAds.Api;
using Garvotor.Utils.Assets;
using UnityEngine;
using UnityStandIn;
using Xunit;

namespace Game.Tests
{
    // The ad flow as the game joins it: the shipped ads config, AdsService over the real providers on the SDK stand-ins.
    public class AdsTests : EngineTest
    {
        /// <summary>
        /// Filled in the order errors are emitted, so tests can check a type by its index, as
        /// errors[1] below.
        /// </summary>
        private readonly List<Exception> errors = new List<Exception>();

        public AdsTests()
        {
            // Must be set before ShippedConfig or LoadPrefab can find their assets; xUnit makes a
            // new instance for each test, so every test sets it.
            Engine.ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");
        }

        private static Config ShippedConfig()
        {
            return ConfigParser.Parse(AssetsManager.Load<TextAsset>("Data/ads-config-test").text);
        }

        private static Config IronSourceConfig()
        {
            // One rewarded placement, NoMoreTime, sent to the iron_source mediator, which has only
            // an Android app key.
            return ConfigParser.Parse(@"{""Placements"":[{""Id"":""NoMoreTime"",""Format"":""RewardedVideo"",""AdUnitId"":""NoMoreTime"",""MediatorId"":""iron_source""}],
                ""Mediators"":[{""Id"":""iron_source"",""AppIds"":{""Android"":""app-key""}}]}");
        }

        /// <summary>
        /// Providers are passed in order; the fall-through test relies on this by putting the
        /// failing provider first.
        /// </summary>
        private AdsService Service(Config config, params Garvotor.Ads.Providers.IAdsProvider[] providers)
        {
            var service = new AdsService(config, providers);
            service.ErrorEmmiter.Subscribe(errors.Add);
            return service;
        }

        private static void Load(Func<bool> loaded)
        {
            // Fails the test unless the condition holds within 2 of the engine's time units.
            Assert.True(Engine.RunUntil(loaded, 2f));
        }

        [Fact]
        public void RewardedVideoFromGoogleGrantsItsRewardBeforeClosingAndIsUsedUp()
        {
            var service = Service(ShippedConfig(), new GoogleMobileAdsProvider(), new IronSourceAdsProvider());
            service.Request("NoMoreTime");
            // Has is false right after Request: the load only finishes as the engine steps.
            Assert.False(service.Has("NoMoreTime"));
            Load(() => service.Has("NoMoreTime"));

            var seen = new List<string>();
            Assert.True(service.Show("NoMoreTime", new AdEvents(() => seen.Add("close"), null, reward => seen.Add(reward.Type + ":" + reward.Amount))));
            Assert.True(Engine.RunUntil(() => seen.Count == 2, 2f));

            // The reward callback runs before the close callback; an ad that closed first would
            // give the list in the other order.
            Assert.Equal(new[] { "reward:1", "close" }, seen);
            Assert.Equal(1, service.LastReward().Value.Amount);
            Assert.False(service.Has("NoMoreTime"));
            // Once shown the ad is gone, so a second Show returns false until the placement is
            // requested again.
            Assert.False(service.Show("NoMoreTime", new AdEvents()));
        }

        [Fact]
        public void RewardedVideoFromIronSourceGrantsThePlacementRewardThroughTheSdkEvents()
        {
            var service = Service(IronSourceConfig(), new IronSourceAdsProvider());
            service.Request("NoMoreTime");
            Load(() => service.Has("NoMoreTime"));

            RewardedVideoReward granted = null;
            var closed = false;
            Assert.True(service.Show("NoMoreTime", new AdEvents(() => closed = true, null, reward => granted = reward)));
            Assert.True(Engine.RunUntil(() => closed, 2f));

            Assert.Equal("reward", granted.Type);
            Assert.Equal(1, granted.Amount);
            // LastReward hands back the same object the reward callback got, not a copy.
            Assert.Same(granted, service.LastReward().Value);
            Assert.Empty(errors);
        }

        [Fact]
        public void AdsManagerShowsOnlyAllowedFormatsAndCallsBackOnRewardAndOnInterstitialClose()
        {
            var instance = UnityEngine.Object.Instantiate(AssetsManager.LoadPrefab("Prefabs/Managers/AdsManager"));
            var ads = GameInstances.adsManager;
            // Instantiating the prefab makes its AdsManager the one GameInstances.adsManager
            // returns.
            Assert.Same(instance.GetComponent<AdsManager>(), ads);
            // Only video rewards and interstitials are allowed, so the banner requested below must
            // never load.
            ads.Init(ShippedConfig(), new List<AdsManager.AdType> { AdsManager.AdType.VideoReward, AdsManager.AdType.Interstitial });
            ads.RequestVideoReward("FinishModelReward");
            ads.RequestInterstitial("interstitial{platform}");
            ads.RequestBanner("banner{platform}");
            Load(() => ads.HasVideoReward("FinishModelReward") && ads.HasInterstitial("interstitial{platform}"));
            // Three more steps give the banner time it would need to load, so the false results
            // below come from the format filter and not from timing.
            Engine.Step(3);
            Assert.False(ads.HasBanner("banner{platform}"));
            Assert.False(ads.ShowBanner("banner{platform}"));

            var watched = 0;
            Assert.True(ads.ShowVideoReward("FinishModelReward", () => watched++));
            Assert.True(Engine.RunUntil(() => watched == 1, 2f));
            // The reward was used up by the first show, so the second call fails and watched stays
            // at 1.
            Assert.False(ads.ShowVideoReward("FinishModelReward", () => watched++));

            var closed = false;
            Assert.True(ads.ShowInsterstitial("interstitial{platform}", () => closed = true));
            Assert.True(Engine.RunUntil(() => closed, 2f));
            // Closing the interstitial must not run the reward callback: watched is still 1.
            Assert.Equal(1, watched);
        }

        [Fact]
        public void FailedRequestFallsThroughToTheNextProviderOfTheMediatorAndFailsWhenNoneIsLeft()
        {
            // The same failing provider is used in both services: first followed by a working one,
            // then alone.
            var failing = new GoogleMobileAdsProvider(new FailingWrapper());
            var service = Service(ShippedConfig(), failing, new GoogleMobileAdsProvider());
            service.Request("interstitial{platform}");
            Load(() => service.Has("interstitial{platform}"));
            // The first service loads through the second provider, and the first one's failure is
            // not reported as an error.
            Assert.Empty(errors);

            service = Service(ShippedConfig(), failing);
            service.Request("interstitial{platform}");
            Engine.Step(3);
            Assert.False(service.Has("interstitial{platform}"));
            // With no provider left, the one error is a RequestFailedException whose inner
            // exception is the provider's failed response.
            var failed = Assert.IsType<RequestFailedException>(Assert.Single(errors));
            Assert.IsType<AdRequestResponseFailedException>(failed.InnerException);
            Assert.False(service.Show("interstitial{platform}", new AdEvents()));

            service.Request("unknown");
            // An unknown placement is rejected at once as a configuration error, with no engine
            // step in between, and becomes the second error.
            Assert.IsType<AdsServiceConfigurationException>(errors[1]);
        }

        [Fact]
        public void ShownAdExpiresAndCannotBeShownAgain()
        {
            var provider = new GoogleMobileAdsProvider();
            provider.Initialize("app").Subscribe(_ => { });
            // A handler built by hand with one provider, with errors going to the same list as the
            // services'.
            var handler = new RewardedVideoHandler(new[] { provider }, System.Reactive.Observer.Create<Exception>(errors.Add));
            var placement = new Placement("NoMoreTime", Garvotor.Ads.Providers.Format.RewardedVideo, "unit", "admob");
            handler.Request(placement);
            handler.Request(placement);
            // Requesting again while the first request is still loading reports
            // AlreadyRequestingException and nothing else.
            Assert.IsType<AlreadyRequestingException>(Assert.Single(errors));
            Load(handler.IsLoaded);

            Assert.True(handler.Show(new AdEvents()));
            Assert.False(handler.IsLoaded());
            Assert.False(handler.Show(new AdEvents()));
            // Showing an ad that was already shown reports ExpiredAdException as the second error.
            Assert.IsType<ExpiredAdException>(errors[1]);

            // With a 60 second life, an ad started now is not expired, while one started 61
            // seconds ago is, since 61 is over 60.
            Assert.False(new Garvotor.Ads.Utils.AdExpirationInSeconds(DateTime.UtcNow, 60).IsExpired());
            Assert.True(new Garvotor.Ads.Utils.AdExpirationInSeconds(DateTime.UtcNow.AddSeconds(-61), 60).IsExpired());
        }

        /// <summary>
        /// A wrapper whose every load calls fail with "No fill" at once and never calls success;
        /// Initialize does nothing.
        /// </summary>
        private class FailingWrapper : IGoogleMobileAdsWrapper
        {
            public void Initialize(string appId) { }

            public void LoadInterstitial(string adUnitId, Action<IInterstitial> success, Action<string> fail) { fail("No fill"); }

            public void LoadRewardedVideo(string adUnitId, Action<IRewardedVideo> success, Action<string> fail) { fail("No fill"); }

            public void LoadBanner(string adunitid, AdSize size, AdPosition position, Action<IBanner> success, Action<string> fail) { fail("No fill"); }
        }
    }
}
