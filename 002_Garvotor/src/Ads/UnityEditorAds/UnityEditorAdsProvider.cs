/*
 * Editor provider that copies the ID and supported mediators of a given provider, so mediator
 * matching and logging behave as they would for that provider. It answers every request with a
 * newly built editor ad for the placement.
 */
using System;
using System.Collections.Generic;
using Garvotor.Ads.Formats;
using Garvotor.Ads.Framework;
using Garvotor.Ads.Providers;
using Garvotor.Ads.UnityEditorAds.Ads;
using UniRx;

namespace Garvotor.Ads.UnityEditorAds
{
    public class UnityEditorAdsProvider: IBannerProvider , IInterstitialProvider , IRewardedVideoProvider
    {
        public UnityEditorAdsProvider(IAdsProvider provider)
        {
            ID = provider.ID;
            SupportedMediators = provider.SupportedMediators;
        }

        public bool Initialized { get; private set; }

        public string ID { get; private set; }
        public IEnumerable<string> SupportedMediators { get; private set; }

        public IObservable<IAdsProvider> Initialize(string appId)
        {
            // appId is ignored. Initialized becomes true only when the returned observable is
            // subscribed and emits.
            return Observable.Return(this as IAdsProvider).Do(_ => Initialized = true);
        }

        public IObservable<IRewardedVideo> RequestRewardedVideo(Placement placement)
        {
            // Each request emits one freshly built ad immediately on subscription, with no loading
            // delay.
            return Observable.Return((IRewardedVideo)new UnityEditorRewardedVideo(ID, placement.AdUnitId));
        }

        public IObservable<IInterstitial> RequestInterstitial(Placement placement)
        {
            return Observable.Return((IInterstitial)new UnityEditorInterstitial(ID, placement.AdUnitId));
        }

        public IObservable<IBanner> RequestBanner(Placement placement)
        {
            return Observable.Return((IBanner)new UnityEditorBanner(ID, placement.AdUnitId,placement.BannerPosition));
        }
    }
}
