// Stand-in for the Google Mobile Ads Unity plugin's GoogleMobileAds.Api.RewardBasedVideoAd: a load answers OnAdLoaded; a show plays through OnAdOpening, OnAdStarted, OnAdRewarded and OnAdClosed on the next frames, printing a line when it is shown and when it rewards; nothing is drawn (v3 API; SDK stand-in, see README).
using System;
using UnityEngine;
using UnityStandIn;

namespace GoogleMobileAds.Api
{
    public class RewardBasedVideoAd
    {
        internal const string RewardType = "reward";
        internal const double RewardAmount = 1;

        private static readonly RewardBasedVideoAd instance = new RewardBasedVideoAd();
        private bool loaded;
        private string adUnitId;

        private RewardBasedVideoAd() { }

        public static RewardBasedVideoAd Instance { get { return instance; } }

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdStarted;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<Reward> OnAdRewarded;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        public void LoadAd(AdRequest request, string adUnitId)
        {
            this.adUnitId = adUnitId;
            SdkCallbacks.NextFrame(() =>
            {
                loaded = true;
                OnAdLoaded?.Invoke(this, EventArgs.Empty);
            });
        }

        public bool IsLoaded()
        {
            return loaded;
        }

        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            Debug.Log("Google Mobile Ads: rewarded video shown, ad unit " + adUnitId);
            SdkCallbacks.NextFrames(
                () => OnAdOpening?.Invoke(this, EventArgs.Empty),
                () => OnAdStarted?.Invoke(this, EventArgs.Empty),
                () =>
                {
                    Debug.Log("Google Mobile Ads: rewarded video rewarded " + RewardAmount + " " + RewardType);
                    OnAdRewarded?.Invoke(this, new Reward { Type = RewardType, Amount = RewardAmount });
                },
                () => OnAdClosed?.Invoke(this, EventArgs.Empty));
        }
    }
}
