/*
 * Loads and shows one ad per handler from a list of providers, reporting every failure to the
 * error observer instead of throwing. Request picks the providers that support the placement's
 * mediator and tries them in order, moving to the next when one throws or its request errors. It
 * stores the first ad that arrives. The requesting flag blocks overlapping requests until a load
 * succeeds or every candidate has failed, and Show only works on a stored, unexpired ad.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Garvotor.Ads.Formats;
using Garvotor.Ads.Framework.Exceptions;
using Garvotor.Ads.Providers;
using UniRx;

namespace Garvotor.Ads.Framework
{
	public abstract class AdHandler<TProvider, TAd> : IAdHandler where TProvider : IAdsProvider where TAd : class, IAd
	{
		private readonly TProvider[] providers;
		private readonly IObserver<Exception> errorEmmiter;
		private bool requesting;

		/// <summary>
		/// Last loaded ad; showing does not clear it, so IsLoaded stays true until the ad expires.
		/// </summary>
		protected TAd ad;

		protected AdHandler(IEnumerable<TProvider> providers, IObserver<Exception> errorEmmiter)
		{
			this.providers = providers.ToArray();
			this.errorEmmiter = errorEmmiter;
		}

		public void Request(Placement placement)
		{
			if (requesting)
			{
				errorEmmiter.OnNext(new AlreadyRequestingException());
				return;
			}
			if (IsLoaded())
			{
				errorEmmiter.OnNext(new AlreadyLoadedPlacementAdException());
				return;
			}

			var candidates = providers.Where(provider => provider.SupportedMediators.Contains(placement.MediatorId)).ToArray();
			if (candidates.Length == 0)
			{
				errorEmmiter.OnNext(new UnavailableAdException());
				return;
			}

			requesting = true;
			RequestFrom(candidates, 0, placement, null);
		}

		public bool IsLoaded()
		{
			return ad != null && !ad.IsExpired();
		}

		public bool Show(AdEvents events)
		{
			if (ad == null)
			{
				errorEmmiter.OnNext(new UnavailableAdException());
				return false;
			}
			if (ad.IsExpired())
			{
				errorEmmiter.OnNext(new ExpiredAdException());
				return false;
			}

			try
			{
				SubscribeEvents(ad, events);
				ad.Show();
				return true;
			}
			catch (Exception e)
			{
				errorEmmiter.OnNext(new ShowFailedException(e));
				return false;
			}
		}

		protected abstract IObservable<TAd> ProviderRequestHandler(TProvider provider, Placement placement);

		protected virtual void SubscribeEvents(TAd ad, AdEvents events)
		{
			ad.OnClose.ObserveOnMainThread().Subscribe(_ => events.OnClose());
			ad.OnLeavingApplication.ObserveOnMainThread().Subscribe(_ => events.OnLeavingApplication());
		}

		/// <summary>
		/// With candidates A and B, an error from A retries with B; if B also fails, the index
		/// reaches 2 and RequestFailedException carries B's error.
		/// </summary>
		private void RequestFrom(TProvider[] candidates, int index, Placement placement, Exception lastError)
		{
			if (index >= candidates.Length)
			{
				requesting = false;
				errorEmmiter.OnNext(new RequestFailedException(lastError));
				return;
			}

			IObservable<TAd> request;
			try
			{
				request = ProviderRequestHandler(candidates[index], placement);
			}
			catch (Exception e)
			{
				RequestFrom(candidates, index + 1, placement, e);
				return;
			}

			request.First().Subscribe(
				loaded =>
				{
					requesting = false;
					ad = loaded;
				},
				error => RequestFrom(candidates, index + 1, placement, error));
		}
	}
}
