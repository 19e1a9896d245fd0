/*
 * Ad provider that can asynchronously load a rewarded video for a placement.
 */
using System;
using Garvotor.Ads.Formats;
using Garvotor.Ads.Framework;

namespace Garvotor.Ads.Providers
{
	public interface IRewardedVideoProvider : IAdsProvider
	{
		IObservable<IRewardedVideo> RequestRewardedVideo(Placement placement);
	}
}
