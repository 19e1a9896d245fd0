/*
 * Ad provider that can asynchronously load a banner for a placement.
 */
using System;
using Garvotor.Ads.Formats;
using Garvotor.Ads.Framework;

namespace Garvotor.Ads.Providers
{
	public interface IBannerProvider : IAdsProvider
	{
		IObservable<IBanner> RequestBanner(Placement placement);
	}
}
