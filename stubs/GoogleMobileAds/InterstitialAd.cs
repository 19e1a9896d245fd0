// Stand-in for the Google Mobile Ads Unity plugin's GoogleMobileAds.Api.InterstitialAd: a load answers OnAdLoaded and a show opens and closes the ad on the next frames; nothing is drawn (v3 API; SDK stand-in, see README).
using System;
using UnityStandIn;

namespace GoogleMobileAds.Api
{
    public class InterstitialAd
    {
        private bool loaded;
        private bool destroyed;

        public InterstitialAd(string adUnitId) { }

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
                loaded = true;
                OnAdLoaded?.Invoke(this, EventArgs.Empty);
            });
        }

        public bool IsLoaded()
        {
            return loaded && !destroyed;
        }

        public void Show()
        {
            if (!IsLoaded()) return;
            loaded = false;
            SdkCallbacks.NextFrames(
                () => OnAdOpening?.Invoke(this, EventArgs.Empty),
                () => OnAdClosed?.Invoke(this, EventArgs.Empty));
        }

        public void Destroy()
        {
            destroyed = true;
            loaded = false;
        }
    }
}
