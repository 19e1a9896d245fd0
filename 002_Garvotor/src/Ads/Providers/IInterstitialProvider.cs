/*
 * Ad provider that can asynchronously load an interstitial for a placement.
 */
using System;
using Garvotor.Ads.Formats;
using Garvotor.Ads.Framework;

namespace Garvotor.Ads.Providers
{
	public interface IInterstitialProvider : IAdsProvider
	{
		IObservable<IInterstitial> RequestInterstitial(Placement placement);
	}
}
