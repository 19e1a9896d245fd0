/*
 * Ad handler for interstitials; it only routes each provider request to RequestInterstitial,
 * leaving fallback and error reporting to the base class.
 */
using System;
using System.Collections.Generic;
using Garvotor.Ads.Formats;
using Garvotor.Ads.Providers;

namespace Garvotor.Ads.Framework
{
	public class InterstitialHandler : AdHandler<IInterstitialProvider, IInterstitial>
	{
		public InterstitialHandler(IEnumerable<IInterstitialProvider> providers, IObserver<Exception> errorEmmiter) : base(providers, errorEmmiter)
		{}

		protected override IObservable<IInterstitial> ProviderRequestHandler(IInterstitialProvider provider, Placement placement)
		{
			return provider.RequestInterstitial(placement);
		}
	}
}
