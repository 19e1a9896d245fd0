/*
 * Rewarded video ad exposing its reward as a stream and as an optional value.
 */
using System;
using Functional.Maybe;

namespace Garvotor.Ads.Formats
{
	public interface IRewardedVideo : IAd
	{
		IObservable<RewardedVideoReward> OnReward { get; }

		Maybe<RewardedVideoReward> Reward { get; }
	}
}
