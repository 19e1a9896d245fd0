/*
 * Wraps one IronSource interstitial placement. Show asks the wrapper to display it and hooks the
 * wrapper's click and close events only in the success callback. A click emits once on
 * OnLeavingApplication and completes it. A close emits on OnClose, completes it and calls Dispose,
 * which unhooks both handlers and marks the ad expired.
 */
using System;
using Garvotor.Ads.Formats;
using UniRx;

namespace Garvotor.Ads.IronSource
{
    public class IronSourceInterstitial : IInterstitial
    {
        private string placementName;
        private ISubject<Unit> close = new Subject<Unit>();
        private ISubject<Unit> onLeavingApplication = new Subject<Unit>();
        private IIronSourceWrapper ironSourceWrapper;
        /// <summary>
        /// Set by Dispose; it makes the unhooking in Dispose run once.
        /// </summary>
        private bool expired;

        public IronSourceInterstitial(string placementName, IIronSourceWrapper ironSourceWrapper)
        {
            this.placementName = placementName;
            this.ironSourceWrapper = ironSourceWrapper;
        }

        public IObservable<Unit> OnClose
        {
            get { return close; }
        }

        public IObservable<Unit> OnLeavingApplication
        {
            get { return onLeavingApplication; }
        }

        public bool IsExpired()
        {
            return expired;
        }

        public void Show()
        {
             // Display failures are routed to IronSourceAdsUtils.ThrowIronSourceException, and in
             // that case no handlers are attached.
             ironSourceWrapper.ShowInterstitial(placementName,  () => {
                ironSourceWrapper.OnInterstitialAdClickedEvent += OnInterstitialAdClicked;
                ironSourceWrapper.OnInterstitialAdClosedEvent += OnInterstitialAdClosed;
            }, IronSourceAdsUtils.ThrowIronSourceException);
        }

        private void OnInterstitialAdClicked()
        {
            onLeavingApplication.OnNext(Unit.Default);
            onLeavingApplication.OnCompleted();
        }

        private void OnInterstitialAdClosed()
        {
            close.OnNext(Unit.Default);
            close.OnCompleted();
            Dispose();
        }

        public void Dispose()
        {
            // A second Dispose, for example after the close handler has already disposed, returns
            // here without touching the wrapper's events.
            if(expired)
            {
                return;
            }

            ironSourceWrapper.OnInterstitialAdClickedEvent -= OnInterstitialAdClicked;
            ironSourceWrapper.OnInterstitialAdClosedEvent -= OnInterstitialAdClosed;

            expired = true;
        }
    }
}
