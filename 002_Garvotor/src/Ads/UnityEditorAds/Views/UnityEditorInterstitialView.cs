/*
 * Interstitial prefab behaviour that adds nothing to the shared ad view base.
 */
using Garvotor.Ads.UnityEditorAds.Abstractions;

namespace Garvotor.Ads.UnityEditorAds.Views
{
    public class UnityEditorInterstitialView: UnityEditorAdView
    {
    }
}
