/*
 * Wraps a loaded interstitial as a one-shot ad. The first Show subscribes to the close and
 * leaving-application events, shows the ad and marks it expired, so any further Show call does
 * nothing.
 */
using Garvotor.Ads.Formats;
using GoogleMobileAds.Api;
using System;
using UniRx;

namespace Garvotor.Ads.GoogleMobileAds
{
    public class GoogleMobileAdsAdsInterstitial : GoogleMobileAdsAd, IInterstitial
    {
        global::GoogleMobileAds.Api.InterstitialAd interstitial;

        ISubject<Unit> close = new Subject<Unit>();
        ISubject<Unit> onLeavingApplication = new Subject<Unit>();

        public GoogleMobileAdsAdsInterstitial(InterstitialAd interstitial)
        {
            this.interstitial = interstitial;
        }

        public override IObservable<Unit> OnClose { get { return close; } }

        public override IObservable<Unit> OnLeavingApplication { get { return onLeavingApplication; } }

        protected override void ShowHandler()
        {
            interstitial.OnAdLeavingApplication += (_, __) => { onLeavingApplication.OnNext(Unit.Default); onLeavingApplication.OnCompleted(); };
            // On close the subject emits once and completes, and the native ad is destroyed, so
            // observers get at most one close signal.
            interstitial.OnAdClosed += (_, __) => { close.OnNext(Unit.Default); close.OnCompleted(); interstitial.Destroy(); };
            interstitial.Show();
            expired = true;
        }

        public override void Dispose()
        {
            base.Dispose();
            interstitial.Destroy();
        }
    }
}
