/*
 * Editor banner ad. Its view is placed at the top or bottom edge according to the placement's
 * position, and a click raises leaving-application and then close. Repeated Show calls re-activate
 * the existing view, and Hide, Destroy and disposal all act on the view created by the first Show.
 */
using Garvotor.Ads.Formats;
using Garvotor.Ads.Providers;
using Garvotor.Ads.UnityEditorAds.Abstractions;
using Garvotor.Ads.UnityEditorAds.Views;
using UniRx;

namespace Garvotor.Ads.UnityEditorAds.Ads
{
    public class UnityEditorBanner: UnityEditorAd<UnityEditorBannerView>, IBanner
    {
        private readonly BannerPosition position;

        public UnityEditorBanner(string providerId, string adUnitId, BannerPosition position)
            : base(providerId, adUnitId)
        {
            this.position = position;
        }

        protected override string ResourcePath
        {
            get { return "Garvotor/Platform/Ads/UnityEditorBanner"; }
        }

        protected override void ConfigureAdView(UnityEditorBannerView view)
        {
            view.AddClickButtonHandler(() =>
            {
                onLeavingApplicationEmmiter.OnNext(Unit.Default);
                onCloseEmmiter.OnNext(Unit.Default);
            });

            view.SetAdUnitId(adUnitId);
            view.SetProviderId(providerId);

            // Any position other than Top maps to Bottom.
            var viewPosition = position == BannerPosition.Top ? UnityEditorBannerView.Position.Top : UnityEditorBannerView.Position.Bottom;

            view.SetPosition(viewPosition);
        }

        protected override void DisposeHandler()
        {
            view.Destroy();
        }

        protected override void AlreadyShownHandler()
        {
            view.Show();
        }

        /// <summary>
        /// Requires a prior Show, because view is null until then.
        /// </summary>
        public void Hide()
        {
            view.Hide();
        }

        public void Destroy() {
            Dispose();
        }
    }
}
