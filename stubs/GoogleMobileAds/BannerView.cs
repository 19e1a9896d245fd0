// Stand-in for the Google Mobile Ads Unity plugin's GoogleMobileAds.Api.BannerView: a load answers OnAdLoaded on the next frame; nothing is drawn (v3 API; SDK stand-in, see README).
using System;
using UnityStandIn;

namespace GoogleMobileAds.Api
{
    public class BannerView
    {
        private bool destroyed;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position) { }

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        public void LoadAd(AdRequest request)
        {
            SdkCallbacks.NextFrame(() =>
            {
                if (destroyed) return;
                OnAdLoaded?.Invoke(this, EventArgs.Empty);
            });
        }

        public void Show() { }

        public void Hide() { }

        public void Destroy()
        {
            destroyed = true;
        }
    }
}
