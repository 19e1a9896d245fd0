/*
 * Wraps one IronSource rewarded video. Show asks the wrapper to display it; its success callback
 * hooks the click, close and reward events and sets expired. A click emits on
 * OnLeavingApplication. A reward stores a RewardedVideoReward in Reward and emits it on OnReward.
 * A close emits on OnClose and then calls Dispose. Each subject completes right after its
 * emission.
 */
using System;
using Garvotor.Ads.Formats;
using Functional.Maybe;
using UniRx;

namespace Garvotor.Ads.IronSource
{
    public class IronSourceRewardedVideo : IRewardedVideo
    {
        private string adunitid;
        private IIronSourceWrapper ironSourceWrapper;
        private bool expired;
        private ISubject<Unit> close = new Subject<Unit>();
        private ISubject<Unit> onLeavingApplication = new Subject<Unit>();
        private ISubject<RewardedVideoReward> reward = new Subject<RewardedVideoReward>();

        public IronSourceRewardedVideo(string adunitid, IIronSourceWrapper ironSourceWrapper)
        {
            this.adunitid = adunitid;
            this.ironSourceWrapper = ironSourceWrapper;
        }

        public IObservable<Unit> OnClose
        {
            get { return close; }
        }

        public IObservable<Unit> OnLeavingApplication
        {
            get { return onLeavingApplication; }
        }

        public IObservable<RewardedVideoReward> OnReward
        {
            get { return reward; }
        }

        /// <summary>
        /// Empty until the reward event arrives; after that it holds the same reward that OnReward
        /// emitted.
        /// </summary>
        public Maybe<RewardedVideoReward> Reward { get; private set; }

        public bool IsExpired()
        {
            return expired;
        }

        public void Show()
        {
            ironSourceWrapper.ShowRewardedVideo(adunitid, () => {
                ironSourceWrapper.OnRewardedVideoAdClickedEvent += OnRewardedVideoAdClickedHandler;
                ironSourceWrapper.OnRewardedVideoAdClosedEvent += OnRewardedVideoAdClosedHandler;
                ironSourceWrapper.OnRewardedVideoAdRewardedEvent += OnRewardedVideoAdRewardedHandler;
                expired = true;
            }, IronSourceAdsUtils.ThrowIronSourceException);
        }

        private void OnRewardedVideoAdClickedHandler(IronSourcePlacement placement)
        {
            onLeavingApplication.OnNext(Unit.Default);
            onLeavingApplication.OnCompleted();
        }

        private void OnRewardedVideoAdRewardedHandler(IronSourcePlacement placement)
        {
            // The reward's name and amount are read from the IronSourcePlacement that comes with
            // the event.
            Reward = new RewardedVideoReward(placement.getRewardName(), placement.getRewardAmount()).ToMaybe();
            // Reads back the value just stored, so subscribers and the Reward property see the
            // same object.
            reward.OnNext(Reward.Value);
            reward.OnCompleted();
        }

        private void OnRewardedVideoAdClosedHandler()
        {
            close.OnNext(Unit.Default);
            close.OnCompleted();
            Dispose();
        }

        public void Dispose()
        {
            // Dispose does nothing when expired is already true. That flag is set both by Show's
            // success callback and by an earlier Dispose.
            if (expired)
            {
                return;
            }

            ironSourceWrapper.OnRewardedVideoAdClickedEvent -= OnRewardedVideoAdClickedHandler;
            ironSourceWrapper.OnRewardedVideoAdClosedEvent -= OnRewardedVideoAdClosedHandler;
            ironSourceWrapper.OnRewardedVideoAdRewardedEvent -= OnRewardedVideoAdRewardedHandler;

            expired = true;
        }
    }
}
