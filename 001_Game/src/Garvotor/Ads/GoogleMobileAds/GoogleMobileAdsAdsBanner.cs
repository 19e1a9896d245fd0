/*
 * Wraps a loaded banner view as an ad that can be shown and hidden, relaying its
 * leaving-application and closed events into subjects that callers observe.
 */
using Garvotor.Ads.Formats;
using GoogleMobileAds.Api;
using System;
using UniRx;

namespace Garvotor.Ads.GoogleMobileAds
{
    public class GoogleMobileAdsAdsBanner : GoogleMobileAdsAd, IBanner
    {
        global::GoogleMobileAds.Api.BannerView banner;

        ISubject<Unit> close = new Subject<Unit>();
        ISubject<Unit> onLeavingApplication = new Subject<Unit>();

        public GoogleMobileAdsAdsBanner(global::GoogleMobileAds.Api.BannerView banner) {
            this.banner = banner;
            this.banner.OnAdLeavingApplication += (_, __) => onLeavingApplication.OnNext(Unit.Default);
            this.banner.OnAdClosed += (_, __) => close.OnNext(Unit.Default);
            // The banner is hidden at construction so it appears only once Show is called. This
            // ShowHandler never sets the expired flag, so Show and Hide can toggle the banner any
            // number of times until Dispose.
            this.banner.Hide();
        }

        public override IObservable<Unit> OnClose { get { return close; } }

        public override IObservable<Unit> OnLeavingApplication { get { return onLeavingApplication; } }

        protected override void ShowHandler() { this.banner.Show(); }

        public void Hide() { this.banner.Hide(); }

        public override void Dispose() {
            // The ad is marked expired before the view is destroyed, so a later Show returns early
            // instead of reaching the destroyed banner.
            base.Dispose();
            this.banner.Destroy();
        }
    }
}
