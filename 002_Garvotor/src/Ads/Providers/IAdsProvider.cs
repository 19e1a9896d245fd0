/*
 * Base ad network: id, supported mediators, and asynchronous initialization by app id.
 */
using System;
using System.Collections.Generic;

namespace Garvotor.Ads.Providers
{
	public interface IAdsProvider
	{
		bool Initialized { get; }

		string ID { get; }

		IEnumerable<string> SupportedMediators { get; }

		IObservable<IAdsProvider> Initialize(string appId);
	}
}
