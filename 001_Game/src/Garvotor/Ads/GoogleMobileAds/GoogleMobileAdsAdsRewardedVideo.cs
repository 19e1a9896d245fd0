/*
 * Wraps the rewarded video ad object passed in, for a single showing. Show attaches three
 * handlers, shows the video and marks the ad expired. The reward handler stores the reward and
 * emits it once. The close handler detaches all three handlers before emitting close, so a later
 * showing of the same object through another wrapper does not push events into this wrapper's
 * subjects.
 */
using Garvotor.Ads.Formats;
using Functional.Maybe;
using GoogleMobileAds.Api;
using System;
using UniRx;

namespace Garvotor.Ads.GoogleMobileAds
{
    public class GoogleMobileAdsAdsRewardedVideo : GoogleMobileAdsAd, IRewardedVideo
    {
        private readonly RewardBasedVideoAd rewardBasedVideoAd;
        private ISubject<Unit> close = new Subject<Unit>();
        private ISubject<Unit> onLeavingApplication = new Subject<Unit>();
        private ISubject<RewardedVideoReward> reward = new Subject<RewardedVideoReward>();

        public GoogleMobileAdsAdsRewardedVideo(RewardBasedVideoAd rewardBasedVideoAd)
        {
            this.rewardBasedVideoAd = rewardBasedVideoAd;
        }

        public override IObservable<Unit> OnClose { get { return close; } }

        public override IObservable<Unit> OnLeavingApplication { get { return onLeavingApplication; } }

        public IObservable<RewardedVideoReward> OnReward { get { return reward; } }

        /// <summary>
        /// Stays empty until the rewarded event fires, so a close that arrives without a reward
        /// leaves it empty while OnClose still emits.
        /// </summary>
        public Functional.Maybe.Maybe<RewardedVideoReward> Reward { get; private set; }

        protected override void ShowHandler()
        {
            EventHandler<EventArgs> OnAdLeavingApplicationHandler = (object sender, EventArgs args) =>
            {
                onLeavingApplication.OnNext(Unit.Default);
                onLeavingApplication.OnCompleted();
            };

            EventHandler<Reward> OnAdRewardedHandler = (_, videoReward) =>
            {
                // Reward is set before it is emitted, so a subscriber reacting to OnReward can
                // already read the Reward property.
                Reward = new RewardedVideoReward(videoReward.Type, videoReward.Amount).ToMaybe();
                reward.OnNext(Reward.Value);
                reward.OnCompleted();
            };
            
            // The variable starts as null so the lambda assigned next can refer to itself and
            // remove its own subscription.
            EventHandler<EventArgs> OnAdClosedHandler = null;
            OnAdClosedHandler = (_, __) =>
            {
                rewardBasedVideoAd.OnAdLeavingApplication -= OnAdLeavingApplicationHandler;
                rewardBasedVideoAd.OnAdRewarded -= OnAdRewardedHandler;
                rewardBasedVideoAd.OnAdClosed -= OnAdClosedHandler;
                close.OnNext(Unit.Default);
                close.OnCompleted();
            };

            rewardBasedVideoAd.OnAdLeavingApplication += OnAdLeavingApplicationHandler;
            rewardBasedVideoAd.OnAdClosed += OnAdClosedHandler; 
            rewardBasedVideoAd.OnAdRewarded += OnAdRewardedHandler;
            rewardBasedVideoAd.Show();
            expired = true;
        }
    }
}
