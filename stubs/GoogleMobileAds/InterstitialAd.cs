// Stand-in for the Google Mobile Ads Unity plugin's GoogleMobileAds.Api.InterstitialAd: a load answers OnAdLoaded and a show opens and closes the ad on the next frames; a show prints a line with its ad unit; nothing is drawn (v3 API; SDK stand-in, see README).
using System;
using UnityEngine;
using UnityStandIn;

namespace GoogleMobileAds.Api
{
    public class InterstitialAd
    {
        private readonly string adUnitId;
        private bool loaded;
        private bool destroyed;

        public InterstitialAd(string adUnitId)
        {
            this.adUnitId = adUnitId;
        }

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
            Debug.Log("Google Mobile Ads: interstitial shown, ad unit " + adUnitId);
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
