/*
 * Adapts the IronSource wrapper to the interstitial and rewarded-video provider interfaces.
 * Initialize sets an Initialized flag, and until it is set every ad request is refused with
 * NotInitilizedException. Each request passes the wrapper's load call a pair of callbacks. One
 * pushes the loaded ad and completes; the other fails with AdRequestFailedException built from the
 * IronSource error. The caller gets back the Subject those callbacks feed.
 */
using System;
using System.Collections.Generic;
using Garvotor.Ads.Formats;
using Garvotor.Ads.Framework;
using Garvotor.Ads.Providers;
using UniRx;
using UnityEngine;

namespace Garvotor.Ads.IronSource
{
    public class NotInitilizedException : Exception
    {
        public NotInitilizedException(string msg) : base(msg)
        {
        }
    }

    public class AdRequestFailedException : Exception
    {
        public AdRequestFailedException(string message) : base(message)
        {
        }
    }

    public class IronSourceAdsProvider : IInterstitialProvider, IRewardedVideoProvider
    {
        public const string DEFAULT_ID = "IronSource";

        private IIronSourceWrapper ironSourceWrapper;

        /// <summary>
        /// Creates a concrete IronSourceWrapper and passes it to the constructor that takes a
        /// wrapper.
        /// </summary>
        public IronSourceAdsProvider(string providerId = DEFAULT_ID)
            : this(new IronSourceWrapper(), providerId)
        {
        }

        public IronSourceAdsProvider(IIronSourceWrapper ironSourceWrapper, string providerId = DEFAULT_ID)
        {
            this.ironSourceWrapper = ironSourceWrapper;
            ID = providerId;
        }

        public bool Initialized { get; private set; }
        public string ID { get; private set; }

        public IEnumerable<string> SupportedMediators
        {
            // A new list is created on every read, so changing the returned list does not affect
            // later reads.
            get { return new List<string> { "iron_source"}; }
        }

        public IObservable<IAdsProvider> Initialize(string appId)
        {
            // Initialized is checked when Initialize is called. The wrapper's Init call, the flag
            // change and the log only run when the returned observable is subscribed, and each
            // subscription to that branch calls Init again.
            return Initialized ? Observable.Do(Observable.Return<IAdsProvider>(this), (_)=> Debug.Log("iron source plugin already initilized")): Observable.Return((IAdsProvider) this)
                .Do(_ => ironSourceWrapper.Init(appId))
                .Do(_ => Initialized = true)
                .Do(_ => Debug.Log("iron source plugin initilized"));
        }

        public IObservable<IInterstitial> RequestInterstitial(Placement placement)
        {
            return RequestIfInitialized<IInterstitial>(emmiter =>
                ironSourceWrapper.LoadInterstitial(placement.AdUnitId, EmmitAndComplete(emmiter), EmmitError(emmiter)));
        }

        public IObservable<IRewardedVideo> RequestRewardedVideo(Placement placement)
        {
            return RequestIfInitialized<IRewardedVideo>(emmiter =>
                ironSourceWrapper.LoadRewardedVideo(placement.AdUnitId, EmmitAndComplete(emmiter), EmmitError(emmiter)));
        }

        private IObservable<T> RequestIfInitialized<T>(Action<IObserver<T>> request)
        {
            // A failing observable is returned instead of an exception being thrown, so the error
            // reaches whoever subscribes.
            if (!Initialized)
            {
                return Observable.Throw<T>(new NotInitilizedException("iron source plugin was never initialized"));
            }

            // The same Subject is handed to the request as its observer and returned to the
            // caller. The wrapper's callbacks therefore drive what subscribers see.
            var ad = new Subject<T>();
            request(ad);
            return ad;
        }

        private Action<T> EmmitAndComplete<T>(IObserver<T> emmiter)
        {
            return ad =>
            {
                emmiter.OnNext(ad);
                emmiter.OnCompleted();
            };
        }

        private Action<IronSourceError> EmmitError<T>(IObserver<T> emmiter)
        {
            // Only the IronSource error's ToString text is kept, inside AdRequestFailedException.
            return err => emmiter.OnError(new AdRequestFailedException(err.ToString()));
        }
    }
}
