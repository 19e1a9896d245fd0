// Stand-in for the Google Mobile Ads Unity plugin's GoogleMobileAds.Api.MobileAds (v3 API; SDK stand-in, see README).
namespace GoogleMobileAds.Api
{
    public class MobileAds
    {
        public static void Initialize(string appId) { }
    }
}
