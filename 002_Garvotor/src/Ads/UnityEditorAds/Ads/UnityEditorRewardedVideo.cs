/*
 * Editor rewarded video. Besides the close and click wiring shared with the interstitial, the
 * view's rewarded callback emits a reward with fixed values on OnReward, and the ad also keeps
 * that reward in Reward.
 */
using System;
using Garvotor.Ads.Formats;
using Garvotor.Ads.UnityEditorAds.Abstractions;
using Garvotor.Ads.UnityEditorAds.Views;
using UniRx;
using Functional.Maybe;

namespace Garvotor.Ads.UnityEditorAds.Ads
{
    public class UnityEditorRewardedVideo: UnityEditorAd<UnityEditorRewardedVideoView>, IRewardedVideo
    {
        private ISubject<RewardedVideoReward> onRewardEmmiter = new Subject<RewardedVideoReward>();

        public UnityEditorRewardedVideo(string providerId, string adUnitId)
            : base(providerId, adUnitId)
        {
        }

        protected override string ResourcePath
        {
            get { return "Garvotor/Platform/Ads/UnityEditorRewardedVideo"; }
        }

        public IObservable<RewardedVideoReward> OnReward
        {
            get { return onRewardEmmiter; }
        }

        public Maybe<RewardedVideoReward> Reward { get; private set; }

        protected override void ConfigureAdView(UnityEditorRewardedVideoView view)
        {
            // Hooked here, and ConfigureAdView runs only on the first Show, so each ad has exactly
            // one recording subscription.
            OnReward.Subscribe(reward => {
                Reward = reward.ToMaybe();
            });

            view.AddClickButtonHandler(() => onLeavingApplicationEmmiter.OnNext(Unit.Default));

            view.AddCloseButtonHandler(() => onCloseEmmiter.OnNext(Unit.Default));
            // Runs after the OnClose listener, so subscribers see close before the ad is expired
            // and destroyed.
            view.AddCloseButtonHandler(Dispose);

            view.SetAdUnitId(adUnitId);
            view.SetProviderId(providerId);

            // Each rewarded callback emits a new reward object with the same fixed values.
            view.AddRewardedHandler(() => onRewardEmmiter.OnNext(new RewardedVideoReward("maduro",10)));
        }

        protected override void DisposeHandler()
        {
            view.Destroy();
        }
    }
}
