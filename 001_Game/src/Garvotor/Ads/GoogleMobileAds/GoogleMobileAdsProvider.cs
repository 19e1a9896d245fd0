/*
 * Serves banner, interstitial and rewarded video requests through a wrapper around the Google
 * Mobile Ads SDK. Initialize must run, and its result must be subscribed, before any request.
 * Until then, every request returns an observable that fails with NotInitializedException. Once
 * initialized, a request creates a subject, starts the load through the wrapper and returns the
 * subject. On success the subject emits the ad and completes; on failure it errors with
 * AdRequestResponseFailedException carrying the SDK message.
 */
using System;
using System.Collections.Generic;
using GoogleMobileAds.Api;
using UniRx;
using UnityEngine;
using AdFormat = Garvotor.Ads.Formats;
using Garvotor.Ads.Framework;
using Garvotor.Ads.Providers;

namespace Garvotor.Ads.GoogleMobileAds
{
    public class GoogleMobileAdsProvider :
        IInterstitialProvider,
        IRewardedVideoProvider,
        IBannerProvider
    {
        public const string DEFAULT_ID = "GoogleMobileAds";
        private IGoogleMobileAdsWrapper googleMobileAdsWrapper;

        /// <summary>
        /// Uses the real SDK wrapper; the other constructor accepts any IGoogleMobileAdsWrapper
        /// implementation.
        /// </summary>
        public GoogleMobileAdsProvider(string providerId = DEFAULT_ID)
        : this(new GoogleMobileAdsWrapper(), providerId) { }

        public GoogleMobileAdsProvider(IGoogleMobileAdsWrapper googleMobileAdsWrapper, string mediatorID = DEFAULT_ID)
        {
            ID = mediatorID;
            this.googleMobileAdsWrapper = googleMobileAdsWrapper;
        }

        public bool Initialized { get; private set; }
        public string ID { get; private set; }
        /// <summary>
        /// The mediator names this provider handles; a new list is built on each read.
        /// </summary>
        public IEnumerable<string> SupportedMediators { get { return new List<string>{ "dfp", "admob" }; } }

        /// <summary>
        /// The work runs inside Do, so the SDK is initialized and Initialized is set only when the
        /// returned observable is subscribed. Calling Initialize without subscribing leaves the
        /// provider uninitialized.
        /// </summary>
        public IObservable<IAdsProvider> Initialize(string appId)
        {
            return Initialized
            ? Observable.Return<IAdsProvider>(this).Do(_ => Debug.Log("google mobile ads already initialized"))
            : Observable.Return<IAdsProvider>(this)
                .Do(_ => googleMobileAdsWrapper.Initialize(appId))
                .Do(_ => Initialized = true)
                .Do(_ => Debug.Log("google mobile ads initialized"));
        }

        public IObservable<AdFormat.IBanner> RequestBanner(Placement placement)
        {
            return RequestIfInitialized<AdFormat.IBanner> (emmiter =>
            {
                // Both lookups throw KeyNotFoundException when the placement's size or position is
                // missing from the tables in Utils.
                googleMobileAdsWrapper.LoadBanner(placement.AdUnitId, Utils.MapPlacementBannerSize(placement), Utils.MapPlacementBannerPosition(placement),
                    banner => EmmitAdAndComplete(emmiter, banner),
                    errorMessage => EmmitRequestError(emmiter, errorMessage));
            });
        }

        public IObservable<AdFormat.IRewardedVideo> RequestRewardedVideo(Placement placement)
        {
            return RequestIfInitialized<AdFormat.IRewardedVideo> (emmiter =>
            {
                googleMobileAdsWrapper.LoadRewardedVideo(placement.AdUnitId,
                    (rewardedVideo) => EmmitAdAndComplete(emmiter, rewardedVideo),
                    errorMessage => EmmitRequestError(emmiter, errorMessage));
            });
        }
        
        public IObservable<AdFormat.IInterstitial> RequestInterstitial(Placement placement)
        {
            return RequestIfInitialized<AdFormat.IInterstitial> (emmiter =>
            {
                googleMobileAdsWrapper.LoadInterstitial(placement.AdUnitId,
                    (rewardedVideo) => EmmitAdAndComplete(emmiter, rewardedVideo),
                    errorMessage => EmmitRequestError(emmiter, errorMessage));
            });
        }

        private IObservable<T> RequestIfInitialized<T>(Action<IObserver<T>> request)
        {
            if(!Initialized) {
                return ThrowNotInitializedException<T>();
            }
            
            // The subject is returned only after the load has started, and it does not replay.
            // Only subscribers attached before the wrapper's callback fires see the ad or the
            // error.
            ISubject<T> emmiter = new Subject<T>();
            request(emmiter);
            return emmiter;
        }

        private IObservable<T> ThrowNotInitializedException<T>()
        {
            return Observable.Throw<T>(new NotInitializedException(string.Format(
                "cannot make request if {0} provider was not initialized!", ID)));
        }

        private void EmmitAdAndComplete<T>(IObserver<T> emmiter, T emmitedValue)
        {
            emmiter.OnNext(emmitedValue);
            emmiter.OnCompleted();
        }

        private void EmmitRequestError<T>(IObserver<T> emmiter, string errorMessage)
        {
            emmiter.OnError(new AdRequestResponseFailedException(errorMessage));
        }
    }
}
