/*
 * Banner prefab behaviour that anchors its banner rect to the top or bottom edge and shows, hides
 * or destroys its own GameObject.
 */
using Garvotor.Ads.UnityEditorAds.Abstractions;
using UnityEngine;

namespace Garvotor.Ads.UnityEditorAds.Views
{
    public class UnityEditorBannerView: UnityEditorAdView
    {
        [SerializeField]
        private RectTransform banner;

        public enum Position
        {
            Top,
            Bottom
        }

        public void SetPosition(Position position)
        {
            switch (position)
            {
                case Position.Top: 
                    // The anchors span the full width at y=1 with the pivot at top centre, so with
                    // anchoredPosition zero the banner sits flush against the top edge. The
                    // default branch mirrors this at y=0.
                    ConfigBannerRectTransform(new Vector2(0,1),new Vector2(1,1),new Vector2(0.5f,1));
                    break;
                default: 
                    ConfigBannerRectTransform(new Vector2(0,0),new Vector2(1,0),new Vector2(0.5f,0));
                    break;
            }
        }

        private void ConfigBannerRectTransform(Vector2 anchorMin, Vector2 anchorMax, Vector2 pivot)
        {
            banner.anchorMin = anchorMin;
            banner.anchorMax = anchorMax;
            banner.pivot = pivot;

			banner.anchoredPosition = Vector2.zero;
        }

        /// <summary>
        /// Deactivating keeps the object alive, so Show can bring it back later.
        /// </summary>
        public void Hide()
        {
            gameObject.SetActive(false);
        }

        public void Destroy()
        {
            Destroy(gameObject);
        }

        public void Show()
        {
            gameObject.SetActive(true);
        }
    }
}
