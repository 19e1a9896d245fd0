/*
 * Base class for ads that share one expiry flag. Show passes control to the subclass's ShowHandler
 * only while the ad is not expired. Dispose marks the ad expired, so any later Show call returns
 * without doing anything.
 */
using System;
using GoogleMobileAds.Api;
using Garvotor.Ads.Formats;
using UniRx;

namespace Garvotor.Ads.GoogleMobileAds
{
    public abstract class GoogleMobileAdsAd : IAd
    {
        protected bool expired = false;

        public bool IsExpired() { return expired; }

        public void Show()
        {
            if (expired)
            {
                return;
            }

            ShowHandler();
        }

        protected abstract void ShowHandler();

        public abstract IObservable<Unit> OnClose { get; }
        public abstract IObservable<Unit> OnLeavingApplication { get; }

        public virtual void Dispose()
        {
            expired = true;
        }
    }
}
