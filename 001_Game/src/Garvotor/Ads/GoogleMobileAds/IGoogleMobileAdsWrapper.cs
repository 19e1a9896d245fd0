/*
 * Abstraction over the Google Mobile Ads SDK: initialization with an app id, and callback-based
 * loading of interstitial, rewarded and banner formats, each reporting either a format object or a
 * failure string.
 */
using System;
using GoogleMobileAds.Api;
using AdFormat = Garvotor.Ads.Formats;

namespace Garvotor.Ads.GoogleMobileAds
{
    public interface IGoogleMobileAdsWrapper
    {
        void Initialize(string appId);

        void LoadInterstitial(string adUnitId, Action<AdFormat.IInterstitial> Success, Action<string> Fail);

        void LoadRewardedVideo(string adUnitId, Action<AdFormat.IRewardedVideo> Success, Action<string> Fail);

        void LoadBanner(string adunitid, AdSize size, AdPosition position, Action<AdFormat.IBanner> Success, Action<string> Fail);
    }
}
