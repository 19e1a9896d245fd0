// Stand-in for the Google Mobile Ads Unity plugin's GoogleMobileAds.Api.AdSize and AdPosition (v3 API; SDK stand-in, see README).
namespace GoogleMobileAds.Api
{
    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize(320, 50);
        public static readonly AdSize MediumRectangle = new AdSize(300, 250);
        public static readonly AdSize IABBanner = new AdSize(468, 60);
        public static readonly AdSize Leaderboard = new AdSize(728, 90);
        public static readonly AdSize SmartBanner = new AdSize(true);

        public AdSize(int width, int height)
        {
            Width = width;
            Height = height;
        }

        private AdSize(bool isSmartBanner)
        {
            IsSmartBanner = isSmartBanner;
        }

        public int Width { get; private set; }
        public int Height { get; private set; }
        public bool IsSmartBanner { get; private set; }
    }

    public enum AdPosition
    {
        Top = 0,
        Bottom = 1,
        TopLeft = 2,
        TopRight = 3,
        BottomLeft = 4,
        BottomRight = 5,
        Center = 6
    }
}
