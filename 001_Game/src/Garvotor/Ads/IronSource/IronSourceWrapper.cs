/*
 * Implements IIronSourceWrapper directly on ironSource's static Agent and IronSourceEvents. The
 * public events are pass-throughs: subscribing here subscribes straight to the SDK's static event.
 * Each load and show call turns the SDK's global events into a one-shot success or failure
 * callback. It attaches temporary handlers just before the SDK call and removes them when the
 * first result arrives.
 */
using System;
using Garvotor.Ads.Formats;

namespace Garvotor.Ads.IronSource
{
    public class IronSourceWrapper : IIronSourceWrapper
    {
        /// <summary>
        /// There is no backing field: add and remove forward to the static SDK event, so a handler
        /// keeps receiving calls until it is removed through this wrapper or IronSourceEvents.
        /// </summary>
        public event Action OnInterstitialAdClickedEvent
        {
            add { IronSourceEvents.onInterstitialAdClickedEvent += value; }
            remove { IronSourceEvents.onInterstitialAdClickedEvent -= value; }
        }

        public event Action OnInterstitialAdClosedEvent
        {
            add { IronSourceEvents.onInterstitialAdClosedEvent += value; }
            remove { IronSourceEvents.onInterstitialAdClosedEvent -= value; }
        }

        public event Action<IronSourcePlacement> OnRewardedVideoAdClickedEvent
        {
            add { IronSourceEvents.onRewardedVideoAdClickedEvent += value; }
            remove { IronSourceEvents.onRewardedVideoAdClickedEvent -= value; }
        }

        public event Action<IronSourcePlacement> OnRewardedVideoAdRewardedEvent
        {
            add { IronSourceEvents.onRewardedVideoAdRewardedEvent += value; }
            remove { IronSourceEvents.onRewardedVideoAdRewardedEvent -= value; }
        }

        public event Action OnRewardedVideoAdClosedEvent
        {
            add { IronSourceEvents.onRewardedVideoAdClosedEvent += value; }
            remove { IronSourceEvents.onRewardedVideoAdClosedEvent -= value; }
        }

        public void Init(string appKey)
        {
            global::IronSource.Agent.init(appKey);
        }

        public void LoadInterstitial(string placementName, Action<IInterstitial> success, Action<IronSourceError> fail)
        {
            // An interstitial the SDK already holds is handed back at once, synchronously, without
            // subscribing to any event.
            if (global::IronSource.Agent.isInterstitialReady())
            {
                success(new IronSourceInterstitial(placementName, this));
                return;
            }

            // The delegates are declared as null first so each lambda can refer to the others;
            // unsubscribe captures the variables, so it removes the handler delegates assigned
            // below.
            Action onReady = null;
            Action<IronSourceError> onFailed = null;
            Action unsubscribe = () =>
            {
                IronSourceEvents.onInterstitialAdReadyEvent -= onReady;
                IronSourceEvents.onInterstitialAdLoadFailedEvent -= onFailed;
            };
            onReady = () =>
            {
                // Both handlers are removed before the callback runs, so a callback that starts
                // another load subscribes fresh handlers without this pair firing again.
                unsubscribe();
                success(new IronSourceInterstitial(placementName, this));
            };
            onFailed = error =>
            {
                unsubscribe();
                fail(error);
            };
            // Subscribing before loadInterstitial means a ready or failure event raised during
            // that call is not missed.
            IronSourceEvents.onInterstitialAdReadyEvent += onReady;
            IronSourceEvents.onInterstitialAdLoadFailedEvent += onFailed;
            global::IronSource.Agent.loadInterstitial();
        }

        public void LoadRewardedVideo(string placementName, Action<IRewardedVideo> success, Action<IronSourceError> fail)
        {
            // A rewarded video that is already available completes the call synchronously.
            if (global::IronSource.Agent.isRewardedVideoAvailable())
            {
                success(new IronSourceRewardedVideo(placementName, this));
                return;
            }

            Action<bool> onAvailabilityChanged = null;
            // Only a change to available completes the load; false notifications return early and
            // leave the handler subscribed.
            onAvailabilityChanged = available =>
            {
                if (!available)
                    return;
                IronSourceEvents.onRewardedVideoAvailabilityChangedEvent -= onAvailabilityChanged;
                success(new IronSourceRewardedVideo(placementName, this));
            };
            IronSourceEvents.onRewardedVideoAvailabilityChangedEvent += onAvailabilityChanged;
        }

        public void ShowInterstitial(string placementName, Action success, Action<IronSourceError> fail)
        {
            // Same one-shot pattern as LoadInterstitial: the handlers are attached before
            // showInterstitial so that a synchronous result is caught, and whichever of shown or
            // failed arrives first removes both.
            Action onShown = null;
            Action<IronSourceError> onFailed = null;
            Action unsubscribe = () =>
            {
                IronSourceEvents.onInterstitialAdShowSucceededEvent -= onShown;
                IronSourceEvents.onInterstitialAdShowFailedEvent -= onFailed;
            };
            onShown = () =>
            {
                unsubscribe();
                success();
            };
            onFailed = error =>
            {
                unsubscribe();
                fail(error);
            };
            IronSourceEvents.onInterstitialAdShowSucceededEvent += onShown;
            IronSourceEvents.onInterstitialAdShowFailedEvent += onFailed;
            global::IronSource.Agent.showInterstitial(placementName);
        }

        public void ShowRewardedVideo(string placementName, Action success, Action<IronSourceError> fail)
        {
            Action onOpened = null;
            Action<IronSourceError> onFailed = null;
            Action unsubscribe = () =>
            {
                IronSourceEvents.onRewardedVideoAdOpenedEvent -= onOpened;
                IronSourceEvents.onRewardedVideoAdShowFailedEvent -= onFailed;
            };
            // Success here means the ad opened, not that a reward was granted; the reward arrives
            // separately through OnRewardedVideoAdRewardedEvent.
            onOpened = () =>
            {
                unsubscribe();
                success();
            };
            onFailed = error =>
            {
                unsubscribe();
                fail(error);
            };
            IronSourceEvents.onRewardedVideoAdOpenedEvent += onOpened;
            IronSourceEvents.onRewardedVideoAdShowFailedEvent += onFailed;
            global::IronSource.Agent.showRewardedVideo(placementName);
        }
    }
}
