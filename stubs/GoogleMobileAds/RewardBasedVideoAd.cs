// Stand-in for the Google Mobile Ads Unity plugin's GoogleMobileAds.Api.RewardBasedVideoAd: a load answers OnAdLoaded; a show plays through OnAdOpening, OnAdStarted, OnAdRewarded and OnAdClosed on the next frames; nothing is drawn (v3 API; SDK stand-in, see README).
using System;
using UnityStandIn;

namespace GoogleMobileAds.Api
{
    public class RewardBasedVideoAd
    {
        internal const string RewardType = "reward";
        internal const double RewardAmount = 1;

        private static readonly RewardBasedVideoAd instance = new RewardBasedVideoAd();
        private bool loaded;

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
            SdkCallbacks.NextFrames(
                () => OnAdOpening?.Invoke(this, EventArgs.Empty),
                () => OnAdStarted?.Invoke(this, EventArgs.Empty),
                () => OnAdRewarded?.Invoke(this, new Reward { Type = RewardType, Amount = RewardAmount }),
                () => OnAdClosed?.Invoke(this, EventArgs.Empty));
        }
    }
}
