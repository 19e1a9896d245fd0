// Stand-in for the Google Mobile Ads Unity plugin's GoogleMobileAds.Api.BannerView: a load answers OnAdLoaded on the next frame; a show prints a line with its ad unit; nothing is drawn (v3 API; SDK stand-in, see README).
using System;
using UnityEngine;
using UnityStandIn;

namespace GoogleMobileAds.Api
{
    public class BannerView
    {
        private readonly string adUnitId;
        private bool destroyed;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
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
                OnAdLoaded?.Invoke(this, EventArgs.Empty);
            });
        }

        public void Show()
        {
            Debug.Log("Google Mobile Ads: banner shown, ad unit " + adUnitId);
        }

        public void Hide() { }

        public void Destroy()
        {
            destroyed = true;
        }
    }
}
