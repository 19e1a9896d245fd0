/*
 * Shows and hides a banner for one placement, waiting frame by frame until the ad is loaded and
 * switching an optional Background object to match. ShowBanner restarts a polling coroutine on
 * AdsManager and HideBanner cancels it; both use the placement last passed to SetBannerPlacement.
 */
using System.Collections;
using Game.Metrics;
using Game.Utils;
using UnityEngine;

namespace Garvotor.Game.VideoAds
{
    public class BannerManager : MonoBehaviour
    {
        public GameObject Background;

        private string _placement;
        private bool _backgroundEnabled = true;
        private Coroutine _showing;

        public void SetBannerPlacement(string placement)
        {
            _placement = placement;
        }

        public void ShowBanner()
        {
            // Stopping any earlier wait first means only one coroutine polls at a time, so
            // repeated ShowBanner calls do not show twice.
            StopShowing();
            _showing = StartCoroutine(ShowWhenLoaded());
        }

        public void HideBanner()
        {
            StopShowing();
            GameInstances.adsManager.HideBanner(_placement);
            SetBackgroundActive(false);
        }

        public void SetBackgroundEnabled(bool enabled)
        {
            _backgroundEnabled = enabled;
            // Disabling hides the background at once; enabling does not show it and only takes
            // effect on the next successful show.
            if (!enabled)
                SetBackgroundActive(false);
        }

        private IEnumerator ShowWhenLoaded()
        {
            var adsManager = GameInstances.adsManager;
            // The not-ready metric is sent once per show attempt, and only if banners are allowed
            // and none is loaded when the attempt starts.
            if (adsManager.IsAllowed(AdsManager.AdType.Banner) && !adsManager.HasBanner(_placement))
                GameInstances.analyticsManager.SendEvent(MetricEvents.EVENT_MON_BANNER_NOT_READY, MetricsDataGenerator.DataForBannerShown());
            while (!adsManager.HasBanner(_placement))
            {
                // If banners become disallowed while waiting, the coroutine ends without showing
                // anything or touching the background.
                if (!adsManager.IsAllowed(AdsManager.AdType.Banner))
                    yield break;
                yield return null;
            }
            _showing = null;
            var shown = adsManager.ShowBanner(_placement);
            if (shown)
                GameInstances.analyticsManager.SendEvent(MetricEvents.EVENT_MON_BANNER, MetricsDataGenerator.DataForBannerShown());
            // The background appears only when the banner was actually shown and the background is
            // still enabled.
            SetBackgroundActive(shown && _backgroundEnabled);
        }

        private void StopShowing()
        {
            if (_showing != null)
                StopCoroutine(_showing);
            _showing = null;
        }

        private void SetBackgroundActive(bool active)
        {
            if (Background != null)
                Background.SetActive(active);
        }
    }
}
