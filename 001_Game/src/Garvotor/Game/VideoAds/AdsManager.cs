/*
 * Game-facing front end for ads: after Init, each ad type can be requested, checked and shown by
 * placement name. Every call is gated on its type being in the allowed list. Init builds one
 * AdsService from the config with Google Mobile Ads and ironSource providers, and calls are
 * forwarded to it by placement; the AdType only decides whether a call is permitted. Before Init,
 * or for a type that is not allowed, requests do nothing and the Has and Show methods return
 * false.
 */
using System;
using System.Collections.Generic;
using Garvotor.Ads.Framework;
using Garvotor.Ads.GoogleMobileAds;
using Garvotor.Ads.IronSource;
using Garvotor.Utils;

namespace Garvotor.Game.VideoAds
{
    public class AdsManager : MonoBehaviourSingleton<AdsManager>
    {
        public enum AdType
        {
            VideoReward,
            Interstitial,
            Banner
        }

        private AdsService _adsService;
        private List<AdType> _allowedAds = new List<AdType>();

        public void Init(Config config, List<AdType> allowedAds)
        {
            // The caller's list is kept by reference, so later edits to it change which types are
            // allowed.
            _allowedAds = allowedAds;
            _adsService = new AdsService(config, new GoogleMobileAdsProvider(), new IronSourceAdsProvider());
        }

        public bool IsAllowed(AdType type)
        {
            return _adsService != null && _allowedAds.Contains(type);
        }

        public void RequestVideoReward(string placement)
        {
            Request(AdType.VideoReward, placement);
        }

        public bool HasVideoReward(string placement)
        {
            return Has(AdType.VideoReward, placement);
        }

        public bool ShowVideoReward(string placement, Action onWatched)
        {
            // The reward argument is dropped; onWatched receives no data about it.
            return Show(AdType.VideoReward, placement, new AdEvents(onReward: reward => onWatched()));
        }

        public void RequestInterstitial(string placement)
        {
            Request(AdType.Interstitial, placement);
        }

        public bool HasInterstitial(string placement)
        {
            return Has(AdType.Interstitial, placement);
        }

        public bool ShowInsterstitial(string placement, Action onClose)
        {
            // The callback is passed as AdEvents' first constructor argument.
            return Show(AdType.Interstitial, placement, new AdEvents(onClose));
        }

        public void RequestBanner(string placement)
        {
            Request(AdType.Banner, placement);
        }

        public bool HasBanner(string placement)
        {
            return Has(AdType.Banner, placement);
        }

        public bool ShowBanner(string placement)
        {
            return Show(AdType.Banner, placement, new AdEvents());
        }

        public bool HideBanner(string placement)
        {
            // Unlike the Show methods, hiding does not first check that a banner is loaded.
            return IsAllowed(AdType.Banner) && _adsService.HideBanner(placement);
        }

        private void Request(AdType type, string placement)
        {
            // The request is skipped when the service already has an ad for the placement, so
            // repeated requests do not call Request again.
            if (IsAllowed(type) && !_adsService.Has(placement))
                _adsService.Request(placement);
        }

        private bool Has(AdType type, string placement)
        {
            return IsAllowed(type) && _adsService.Has(placement);
        }

        private bool Show(AdType type, string placement, AdEvents events)
        {
            // Show is attempted only when an ad is ready; otherwise false is returned without
            // calling the service's Show.
            return Has(type, placement) && _adsService.Show(placement, events);
        }
    }
}
