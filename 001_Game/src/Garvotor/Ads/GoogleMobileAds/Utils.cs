/*
 * Translates the framework's placement banner size and position into the SDK's AdSize and
 * AdPosition, using two fixed one-to-one lookup tables.
 */
using System.Collections.Generic;
using Garvotor.Ads.Framework;
using Garvotor.Ads.Providers;
using GoogleMobileAds.Api;

namespace Garvotor.Ads.GoogleMobileAds
{
    public static class Utils
    {
        /// <summary>
        /// Five sizes, each mapped to the SDK value of the same name. A placement size not listed
        /// here makes MapPlacementBannerSize throw KeyNotFoundException instead of falling back to
        /// a default.
        /// </summary>
        static readonly Dictionary<BannerSize, AdSize> bannerSizeMap =
            new Dictionary<BannerSize, AdSize>
            {
                { BannerSize.Banner, AdSize.Banner },
                { BannerSize.IABBanner, AdSize.IABBanner },
                { BannerSize.Leaderboard, AdSize.Leaderboard },
                { BannerSize.MediumRectangle, AdSize.MediumRectangle },
                { BannerSize.SmartBanner, AdSize.SmartBanner }
            };

        /// <summary>
        /// Seven positions, each mapped to the SDK value of the same name. An unlisted position
        /// makes MapPlacementBannerPosition throw KeyNotFoundException.
        /// </summary>
        static readonly Dictionary<BannerPosition, AdPosition> bannerPositionMap =
            new Dictionary<BannerPosition, AdPosition>
            {
                { BannerPosition.Bottom, AdPosition.Bottom },
                { BannerPosition.BottomLeft, AdPosition.BottomLeft },
                { BannerPosition.BottomRight, AdPosition.BottomRight },
                { BannerPosition.Center, AdPosition.Center },
                { BannerPosition.Top, AdPosition.Top },
                { BannerPosition.TopLeft, AdPosition.TopLeft },
                { BannerPosition.TopRight, AdPosition.TopRight }
            };

        public static AdSize MapPlacementBannerSize(Placement placement)
        {
            return bannerSizeMap[placement.BannerSize];
        }

        public static AdPosition MapPlacementBannerPosition(Placement placement)
        {
            return bannerPositionMap[placement.BannerPosition];
        }
    }
}
