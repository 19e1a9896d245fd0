/*
 * Editor interstitial ad. A click raises leaving-application; close raises OnClose and then
 * disposes the ad, which destroys the instantiated view.
 */
using System;
using Garvotor.Ads.Formats;
using Garvotor.Ads.UnityEditorAds.Abstractions;
using Garvotor.Ads.UnityEditorAds.Views;
using UniRx;

namespace Garvotor.Ads.UnityEditorAds.Ads
{
    public class UnityEditorInterstitial: UnityEditorAd<UnityEditorInterstitialView>, IInterstitial
    {
        public UnityEditorInterstitial(string providerId, string adUnitId)
            : base(providerId, adUnitId)
        {
        }

        protected override string ResourcePath
        {
            get { return "Garvotor/Platform/Ads/UnityEditorInterstitial"; }
        }

        protected override void ConfigureAdView(UnityEditorInterstitialView view)
        {
            view.AddClickButtonHandler(() => onLeavingApplicationEmmiter.OnNext(Unit.Default));

            // Listeners fire in the order they were added, so subscribers see OnClose before the
            // ad is expired and its view destroyed.
            view.AddCloseButtonHandler(() => onCloseEmmiter.OnNext(Unit.Default));
            view.AddCloseButtonHandler(Dispose);

            view.SetAdUnitId(adUnitId);
            view.SetProviderId(providerId);
        }

        protected override void DisposeHandler()
        {
            UnityEngine.Object.Destroy(view.gameObject);
        }
    }
}
