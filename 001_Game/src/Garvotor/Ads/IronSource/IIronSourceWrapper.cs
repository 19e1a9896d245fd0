/*
 * Abstraction over the ironSource SDK: app-key initialization, callback-based loading and showing
 * of interstitial and rewarded video placements, and the SDK's click, close and reward
 * notifications exposed as events. Success callbacks return the shared IInterstitial and
 * IRewardedVideo format types, and failures return the SDK's IronSourceError.
 */
using System;
using Garvotor.Ads.Formats;

namespace Garvotor.Ads.IronSource
{
    public interface IIronSourceWrapper
    {
        event Action OnInterstitialAdClickedEvent;
        event Action OnInterstitialAdClosedEvent;
        event Action<IronSourcePlacement> OnRewardedVideoAdClickedEvent;
        event Action<IronSourcePlacement> OnRewardedVideoAdRewardedEvent;
        event Action OnRewardedVideoAdClosedEvent;

        void Init(string appKey);

        void LoadInterstitial(string placementName, Action<IInterstitial> success, Action<IronSourceError> fail);

        void LoadRewardedVideo(string placementName, Action<IRewardedVideo> success, Action<IronSourceError> fail);

        void ShowInterstitial(string placementName, Action success, Action<IronSourceError> fail);

        void ShowRewardedVideo(string placementName, Action success, Action<IronSourceError> fail);
    }
}
