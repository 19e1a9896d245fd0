/*
 * Rewarded-video specialization of AdHandler. It requests ads through IRewardedVideoProvider and,
 * on top of the base event wiring, records each reward before forwarding it to the caller's
 * events.
 */
using System;
using System.Collections.Generic;
using Garvotor.Ads.Providers;
using UniRx;
using Garvotor.Ads.Formats;
using Functional.Maybe;

namespace Garvotor.Ads.Framework
{
	public class RewardedVideoHandler: AdHandler<IRewardedVideoProvider,IRewardedVideo>
	{
		private Maybe<RewardedVideoReward> lastReward = Maybe<RewardedVideoReward>.Nothing;

		public RewardedVideoHandler(IEnumerable<IRewardedVideoProvider> providers, IObserver<Exception> errorEmmiter): base(providers,errorEmmiter)
		{}

		public Maybe<RewardedVideoReward> LastReward
		{
			get{ return lastReward; }
		}

		protected override IObservable<IRewardedVideo> ProviderRequestHandler(IRewardedVideoProvider provider, Placement placement)
		{
			return provider.RequestRewardedVideo(placement);
		}

		/// <summary>
		/// The base wiring runs first. Rewards are moved to the main thread, stored as LastReward,
		/// then passed to events.OnReward, so LastReward is already set when that callback runs.
		/// </summary>
		protected override void SubscribeEvents(IRewardedVideo ad, AdEvents events)
		{
			base.SubscribeEvents(ad,events);
			ad.OnReward.ObserveOnMainThread().Subscribe(
				reward =>
				{
					lastReward = reward.ToMaybe();
					events.OnReward(reward);
				}
			);
		}
	}
}
