// Stand-in for the ironSource Unity plugin's IronSourceEvents: the static events the SDK raises on Unity's main thread (SDK stand-in, see README).
using System;

public static class IronSourceEvents
{
    public static event Action onInterstitialAdReadyEvent;
    public static event Action<IronSourceError> onInterstitialAdLoadFailedEvent;
    public static event Action onInterstitialAdOpenedEvent;
    public static event Action onInterstitialAdShowSucceededEvent;
    public static event Action<IronSourceError> onInterstitialAdShowFailedEvent;
    /// <summary>
    /// No method here raises this event or onRewardedVideoAdClickedEvent, so this stub never
    /// reports clicks, unlike the real plugin, which raises them when the user taps an ad.
    /// </summary>
    public static event Action onInterstitialAdClickedEvent;
    public static event Action onInterstitialAdClosedEvent;

    public static event Action<bool> onRewardedVideoAvailabilityChangedEvent;
    public static event Action onRewardedVideoAdOpenedEvent;
    public static event Action onRewardedVideoAdStartedEvent;
    public static event Action onRewardedVideoAdEndedEvent;
    public static event Action<IronSourcePlacement> onRewardedVideoAdRewardedEvent;
    public static event Action<IronSourceError> onRewardedVideoAdShowFailedEvent;
    public static event Action<IronSourcePlacement> onRewardedVideoAdClickedEvent;
    public static event Action onRewardedVideoAdClosedEvent;

    internal static void InterstitialAdReady() { onInterstitialAdReadyEvent?.Invoke(); }
    internal static void InterstitialAdLoadFailed(IronSourceError error) { onInterstitialAdLoadFailedEvent?.Invoke(error); }
    internal static void InterstitialAdOpened() { onInterstitialAdOpenedEvent?.Invoke(); }
    internal static void InterstitialAdShowSucceeded() { onInterstitialAdShowSucceededEvent?.Invoke(); }
    internal static void InterstitialAdShowFailed(IronSourceError error) { onInterstitialAdShowFailedEvent?.Invoke(error); }
    internal static void InterstitialAdClosed() { onInterstitialAdClosedEvent?.Invoke(); }

    internal static void RewardedVideoAvailabilityChanged(bool available) { onRewardedVideoAvailabilityChangedEvent?.Invoke(available); }
    internal static void RewardedVideoAdOpened() { onRewardedVideoAdOpenedEvent?.Invoke(); }
    internal static void RewardedVideoAdStarted() { onRewardedVideoAdStartedEvent?.Invoke(); }
    internal static void RewardedVideoAdEnded() { onRewardedVideoAdEndedEvent?.Invoke(); }
    internal static void RewardedVideoAdRewarded(IronSourcePlacement placement) { onRewardedVideoAdRewardedEvent?.Invoke(placement); }
    internal static void RewardedVideoAdShowFailed(IronSourceError error) { onRewardedVideoAdShowFailedEvent?.Invoke(error); }
    internal static void RewardedVideoAdClosed() { onRewardedVideoAdClosedEvent?.Invoke(); }
}
