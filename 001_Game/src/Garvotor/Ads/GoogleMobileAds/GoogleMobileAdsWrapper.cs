/*
 * Turns the Google Mobile Ads SDK's event-based loading into success and failure callbacks. Each
 * load method builds a default ad request and starts loading. On the loaded event it passes the
 * ad, wrapped in the matching format class, to Success; on failure it passes the SDK error message
 * to Fail.
 */
using System;
using GoogleMobileAds.Api;
using AdFormat = Garvotor.Ads.Formats;
using Garvotor.Ads.Framework;

namespace Garvotor.Ads.GoogleMobileAds
{
    public class GoogleMobileAdsWrapper : IGoogleMobileAdsWrapper
    {
        public void Initialize(string appId)
        {
            MobileAds.Initialize(appId);
        }
        
        public void LoadInterstitial(string adUnitId,
            Action<AdFormat.IInterstitial> Success,
            Action<string> Fail)
        {
            // A new interstitial object is created for each call, and its load handlers stay
            // attached after the first result, unlike the banner and rewarded video paths.
            InterstitialAd iad = new InterstitialAd(adUnitId);
            AdRequest adRequest = new AdRequest.Builder().Build();
            iad.OnAdLoaded += (_, __) => Success(new GoogleMobileAdsAdsInterstitial(iad));
            iad.OnAdFailedToLoad += (_, err) => Fail(err.Message);
            iad.LoadAd(adRequest);
        }

        public void LoadRewardedVideo(string adUnitId,
            Action<AdFormat.IRewardedVideo> Success,
            Action<string> Fail)
        {
            // Rewarded video uses the SDK's single shared instance. The load handlers are
            // therefore removed after the first result, so they do not fire again for later loads
            // made through the same instance.
            var rewardBasedVideoAd = RewardBasedVideoAd.Instance;
            var adRequest = new AdRequest.Builder().Build();
            rewardBasedVideoAd.LoadAd(adRequest, adUnitId);

            // The handlers start as null so that Unsubscribe, which is built before them, can
            // capture the variables and later remove the delegates assigned below.
            EventHandler<EventArgs> OnAdLoadedHandler = null;
            EventHandler<AdFailedToLoadEventArgs> OnAdLoadFailedHandler = null;

            Action Unsubscribe = () =>
            {
                rewardBasedVideoAd.OnAdLoaded -= OnAdLoadedHandler;
                rewardBasedVideoAd.OnAdFailedToLoad -= OnAdLoadFailedHandler;
            };

            OnAdLoadedHandler = (_, __) =>
            {
                Success(new GoogleMobileAdsAdsRewardedVideo(rewardBasedVideoAd));
                Unsubscribe();
            };
            OnAdLoadFailedHandler = (_, err) =>
            {
                Fail(err.Message);
                Unsubscribe();
            };

            rewardBasedVideoAd.OnAdLoaded += OnAdLoadedHandler;
            rewardBasedVideoAd.OnAdFailedToLoad += OnAdLoadFailedHandler;
        }
        
        public void LoadBanner(string adunitid, AdSize size, AdPosition position,
            Action<AdFormat.IBanner> Success,
            Action<string> Fail)
        {
            // Each call creates its own banner view. Both handlers are detached after the first
            // load result, so Success or Fail is called at most once per view.
            BannerView banner = new BannerView(adunitid, size, position);
            AdRequest adRequest = new AdRequest.Builder().Build();
            banner.LoadAd(adRequest);

            EventHandler<EventArgs> OnAdLoadedHandler = null;
            EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoadHandler = null;

            Action Unsubscribe = () =>
            {
                banner.OnAdLoaded -= OnAdLoadedHandler;
                banner.OnAdFailedToLoad -= OnAdFailedToLoadHandler;
            };

            OnAdLoadedHandler = (_, __) =>
            {
                Success(new GoogleMobileAdsAdsBanner(banner));
                Unsubscribe();
            };
            OnAdFailedToLoadHandler = (_, err) =>
            {
                Fail(err.Message);
                Unsubscribe();
            };

            banner.OnAdLoaded += OnAdLoadedHandler;
            banner.OnAdFailedToLoad += OnAdFailedToLoadHandler;
        }
    }
}
