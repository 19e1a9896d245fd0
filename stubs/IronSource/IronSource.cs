// Stand-in for the ironSource Unity plugin's IronSource agent: init makes a rewarded video available, a load makes an interstitial ready, a show plays through the SDK's events on the next frames; nothing is drawn (SDK stand-in, see README).
using UnityStandIn;

public class IronSource
{
    private const int InitFailureCode = 508;
    private const int NoAdsToShowCode = 509;
    private const string DefaultPlacement = "DefaultRewardedVideo";
    private const string RewardName = "reward";
    private const int RewardAmount = 1;

    private static readonly IronSource agent = new IronSource();
    private bool initialized;
    private bool interstitialReady;
    private bool rewardedVideoAvailable;

    private IronSource() { }

    public static IronSource Agent { get { return agent; } }

    /// <summary>
    /// In this stub the app key is ignored and init always succeeds, making a rewarded video
    /// available on the next frame, whereas the real SDK connects to ironSource to initialise.
    /// </summary>
    public void init(string appKey)
    {
        if (initialized) return;
        initialized = true;
        SdkCallbacks.NextFrame(() =>
        {
            rewardedVideoAvailable = true;
            IronSourceEvents.RewardedVideoAvailabilityChanged(true);
        });
    }

    public void onApplicationPause(bool isPaused) { }

    public void loadInterstitial()
    {
        SdkCallbacks.NextFrame(() =>
        {
            if (!initialized)
            {
                IronSourceEvents.InterstitialAdLoadFailed(new IronSourceError(InitFailureCode, "Load Fail - init was not called"));
                return;
            }
            interstitialReady = true;
            IronSourceEvents.InterstitialAdReady();
        });
    }

    public bool isInterstitialReady()
    {
        return interstitialReady;
    }

    public void showInterstitial()
    {
        showInterstitial(null);
    }

    /// <summary>
    /// The placement name is ignored in this stub, and the events only simulate a shown ad.
    /// </summary>
    public void showInterstitial(string placementName)
    {
        if (!interstitialReady)
        {
            SdkCallbacks.NextFrame(() => IronSourceEvents.InterstitialAdShowFailed(new IronSourceError(NoAdsToShowCode, "Show Fail - No ads to show")));
            return;
        }
        interstitialReady = false;
        SdkCallbacks.NextFrames(
            () => { IronSourceEvents.InterstitialAdOpened(); IronSourceEvents.InterstitialAdShowSucceeded(); },
            IronSourceEvents.InterstitialAdClosed);
    }

    public bool isRewardedVideoAvailable()
    {
        return rewardedVideoAvailable;
    }

    public void showRewardedVideo()
    {
        showRewardedVideo(DefaultPlacement);
    }

    public void showRewardedVideo(string placementName)
    {
        if (!rewardedVideoAvailable)
        {
            SdkCallbacks.NextFrame(() => IronSourceEvents.RewardedVideoAdShowFailed(new IronSourceError(NoAdsToShowCode, "Show Fail - No ads to show")));
            return;
        }
        var placement = getPlacementInfo(placementName);
        SdkCallbacks.NextFrames(
            IronSourceEvents.RewardedVideoAdOpened,
            IronSourceEvents.RewardedVideoAdStarted,
            () => { IronSourceEvents.RewardedVideoAdEnded(); IronSourceEvents.RewardedVideoAdRewarded(placement); },
            IronSourceEvents.RewardedVideoAdClosed);
    }

    public IronSourcePlacement getPlacementInfo(string placementName)
    {
        return new IronSourcePlacement(placementName ?? DefaultPlacement, RewardName, RewardAmount);
    }
}
