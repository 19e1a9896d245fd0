/*
 * Routes ad requests and displays by placement id. The id is looked up in the config, a handler
 * for its format is built from the providers that support that format, and the handler is kept in
 * a map until it is shown. Shown interstitial and rewarded handlers leave the map, so each showing
 * needs a fresh Request; banner handlers stay so they can be shown again or hidden. Configuration
 * and provider problems are pushed into one error subject, which logs them as warnings and exposes
 * them to callers, instead of being thrown. Providers are matched against the configured mediators
 * and initialized once, in the constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Garvotor.Ads.Actions;
using Garvotor.Ads.Formats;
using Garvotor.Ads.Providers;
using Garvotor.Ads.UnityEditorAds;
using Functional.Maybe;
using UniRx;
using UnityEngine;

namespace Garvotor.Ads.Framework {
    public class AdsService {
        private readonly Config config;
        private readonly IAdsProvider[] providers;

        public AdsService(Config config, params IAdsProvider[] providers) : this(true, config, providers) { }

        /// <summary>
        /// Holds at most one handler per placement id. Request adds or replaces the entry, and Show
        /// drops non-banner entries.
        /// </summary>
        private readonly Dictionary<string, IAdHandler> _handlerMap = new Dictionary<string, IAdHandler>();
        /// <summary>
        /// The last rewarded handler that Show removed from the map, kept so LastReward stays
        /// readable after its map entry is gone.
        /// </summary>
        private RewardedVideoHandler _rewardedVideo;
        private readonly ISubject<Exception> errorEmmiter = new Subject<Exception>();

        public AdsService(bool useEditorAds, Config config, params IAdsProvider[] providers) {
            this.config = config;
            // Providers are swapped for editor versions before anything else, so initialization
            // and later per-format filtering see the same set.
            this.providers = MapToMockProvidersOnGivenCircumstances(providers, useEditorAds).ToArray();

            // Subscribed before InitializeAdProviders so that errors raised during initialization
            // are already logged.
            errorEmmiter.Subscribe(err => Debug.LogWarning("Ads Service: " + err));

            InitializeAdProviders();
        }

        public IObservable<Exception> ErrorEmmiter {
            get { return errorEmmiter; }
        }

        /// <summary>
        /// Builds a new handler for the placement's format and starts its request. An id missing
        /// from the config only emits an error.
        /// </summary>
        public void Request(string placementId) {
            GetPlacement(placementId).Match(
                placement => {
                    IAdHandler handler;
                    switch (placement.Format) {
                        case Format.Banner: handler = new BannerHandler(FilterProviders<IBannerProvider>(), errorEmmiter); break;
                        case Format.Interstitial: handler = new InterstitialHandler(FilterProviders<IInterstitialProvider>(), errorEmmiter); break;
                        case Format.RewardedVideo: handler = new RewardedVideoHandler(FilterProviders<IRewardedVideoProvider>(), errorEmmiter); break;
                        default: handler = null; break;
                    }
                    // A format outside the three handled ones is ignored silently, and any earlier
                    // handler for this id stays in place.
                    if (handler == null)
                        return;
                    handler.Request(placement);

                    // A repeat Request for the same id replaces the earlier handler, so Has and
                    // Show only check the newest one.
                    if (_handlerMap.ContainsKey(placement.Id))
                        _handlerMap[placement.Id] = handler;
                    else
                        _handlerMap.Add(placement.Id, handler);
                },
                () => errorEmmiter.OnNext(MakeNoPlacementConfiguredException(placementId))
            );
        }

        /// <summary>
        /// Returns false when the id is not configured, was never requested, was already consumed
        /// by Show, or its handler is not loaded yet. Unlike Show, it emits no error.
        /// </summary>
        public bool Has(string placementId) {
            return GetPlacement(placementId)
                    .SelectOrElse(placement => _handlerMap.ContainsKey(placement.Id) && _handlerMap[placement.Id].IsLoaded(),
                        () => false);
        }

        public bool Show(string placementId, AdEvents events) {
            return GetPlacement(placementId).SelectOrElse(placement =>
            {
                // A missing or unloaded handler returns false without emitting an error or
                // changing the map.
                if (!_handlerMap.ContainsKey(placement.Id) || !_handlerMap[placement.Id].IsLoaded()) return false;
                var success = _handlerMap[placement.Id].Show(events);
                // Non-banner handlers are single use. They are removed after showing, so Has
                // returns false until the next Request.
                if (_handlerMap.ContainsKey(placementId) && _handlerMap[placementId].GetType() != typeof(BannerHandler))
                {
                    if(_handlerMap[placementId].GetType() == typeof(RewardedVideoHandler))
                        _rewardedVideo = (RewardedVideoHandler)_handlerMap[placementId];
                    _handlerMap.Remove(placementId);
                }
                return success;
            }, () => {
                errorEmmiter.OnNext(MakeNoPlacementConfiguredException(placementId));
                return false;
            });
        }

        /// <summary>
        /// Works on the map alone, with no config lookup. Returns false unless the stored handler's
        /// exact runtime type is BannerHandler; otherwise returns the result of that handler's
        /// Hide.
        /// </summary>
        public bool HideBanner(string placementId) {
            return _handlerMap.ContainsKey(placementId) &&
                    _handlerMap[placementId].GetType() == typeof (BannerHandler) &&
                    ((BannerHandler) _handlerMap[placementId]).Hide();
        }

        /// <summary>
        /// Nothing until a rewarded video has been shown; after that it reflects the most recently
        /// shown rewarded handler.
        /// </summary>
        public Maybe<RewardedVideoReward> LastReward()
        {
            return _rewardedVideo != null ? _rewardedVideo.LastReward : Maybe<RewardedVideoReward>.Nothing;
        }

        private Maybe<Placement> GetPlacement(string placementId) {
            // When ids are duplicated, the first placement wins; no match yields Nothing.
            return config.Placements.FirstOrDefault(x => x.Id == placementId).ToMaybe();
        }

        /// <summary>
        /// Pairs every provider with the app id of each configured mediator it supports. For
        /// example, a provider supporting ids a and b, with mediators a and c configured, yields
        /// one pair using mediator a's AppId.
        /// </summary>
        private void InitializeAdProviders() {
            var mediators = config.Mediators.ToArray();
            var pairs = providers.SelectMany(provider => {
                var supported = provider.SupportedMediators.ToArray();
                var available = mediators.Where(x => supported.Contains(x.Id)).ToArray();
                // A provider with no match emits an error, but the remaining providers are still
                // paired.
                if (!available.Any())
                    errorEmmiter.OnNext(MakeInvalidMediatorConfigException(provider, supported, mediators));

                return available.Select(x => new ProviderAppIdPair(provider, x.AppId));
            }).ToArray();

            // Initialization starts only when at least one pair exists, and each provider reported
            // by the initialization stream is logged.
            if (!pairs.Any())
                errorEmmiter.OnNext(new Exceptions.NoInitializableProvidersException());
            else
                new InitializeAdProviders(pairs).Execute()
                                                .Subscribe(provider => Debug.Log(string.Format("{0} initialized", provider.ID)));
        }

        /// <summary>
        /// Keeps the providers that implement capability interface A, in their original order.
        /// </summary>
        private A[] FilterProviders<A>() where A : IAdsProvider {
            return providers.OfType<A>().ToArray();
        }

        /// <summary>
        /// Wraps each provider in a UnityEditorAdsProvider only when the editor check and
        /// useEditorAds are both true; otherwise the given providers pass through unchanged.
        /// </summary>
        private IEnumerable<IAdsProvider> MapToMockProvidersOnGivenCircumstances(IEnumerable<IAdsProvider> providers, bool useEditorAds) {
            var isRunningInEditor = IsRunningInEditorMode();

            if (!isRunningInEditor || !useEditorAds)
                return providers;

            Debug.Log("Using mock Ads provider!");

            return providers.Select(provider => new UnityEditorAdsProvider(provider)).Select(provider => (IAdsProvider)provider).ToArray();
        }

        private static AdsServiceConfigurationException MakeNoPlacementConfiguredException(string placementId) {
            return new AdsServiceConfigurationException(String.Format("config does not have {0} placement configured", placementId));
        }

        private static bool IsRunningInEditorMode() {
            return false;
        }

        private static AdsServiceConfigurationException MakeInvalidMediatorConfigException(IAdsProvider provider, IEnumerable<string> supported, IEnumerable<Mediator> mediators) {
            return new AdsServiceConfigurationException(String.Format("no supported mediator was configured for {0}. this provider supports {1}, while only {2} are configured", provider.ID, supported, mediators));
        }
    }

    public class AdsServiceConfigurationException : Exception {
        public AdsServiceConfigurationException(string msg) : base(msg) { }
    }
}
