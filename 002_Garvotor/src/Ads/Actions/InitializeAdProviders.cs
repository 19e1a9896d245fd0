/*
 * Initializes all ad providers in parallel and streams each one that becomes ready. The stream
 * completes once every provider has finished or failed. It errors with
 * NoInitializableProvidersException when none became ready or no pairs were given.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Garvotor.Ads.Framework;
using Garvotor.Ads.Framework.Exceptions;
using Garvotor.Ads.Providers;
using UniRx;
using UnityEngine;

namespace Garvotor.Ads.Actions
{
	public class InitializeAdProviders
	{
		private readonly ProviderAppIdPair[] pairs;

		public InitializeAdProviders(IEnumerable<ProviderAppIdPair> pairs)
		{
			this.pairs = pairs.ToArray();
		}

		public IObservable<IAdsProvider> Execute()
		{
			return Observable.Create<IAdsProvider>(observer =>
			{
				// Counts providers still running; with three pairs, the third call to finish
				// brings it to zero and ends the stream.
				var pending = pairs.Length;
				var initialized = 0;
				Action finish = () =>
				{
					if (--pending > 0)
						return;
					if (initialized == 0)
						observer.OnError(new NoInitializableProvidersException());
					else
						observer.OnCompleted();
				};

				if (pairs.Length == 0)
					observer.OnError(new NoInitializableProvidersException());

				foreach (var pair in pairs)
				{
					var provider = pair.Provider;
					provider.Initialize(pair.AppId).Subscribe(
						ready =>
						{
							initialized++;
							observer.OnNext(ready);
						},
						error =>
						{
							Debug.LogWarning(string.Format("{0} failed to initialize: {1}", provider.ID, error));
							finish();
						},
						finish);
				}
				return Disposable.Empty;
			});
		}
	}
}
