/*
 * Ad handler for banners that requests them through the banner provider interface.
 */
using System;
using System.Collections.Generic;
using Garvotor.Ads.Formats;
using Garvotor.Ads.Providers;

namespace Garvotor.Ads.Framework
{
	public class BannerHandler : AdHandler<IBannerProvider, IBanner>
	{
		public BannerHandler(IEnumerable<IBannerProvider> providers, IObserver<Exception> errorEmmiter) : base(providers, errorEmmiter)
		{}

		/// <summary>
		/// Hides the stored banner even if it has expired; returns false only when none was ever
		/// loaded.
		/// </summary>
		public bool Hide()
		{
			if (ad == null)
				return false;
			ad.Hide();
			return true;
		}

		protected override IObservable<IBanner> ProviderRequestHandler(IBannerProvider provider, Placement placement)
		{
			return provider.RequestBanner(placement);
		}
	}
}
