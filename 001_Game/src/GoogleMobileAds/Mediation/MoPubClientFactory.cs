/*
 * Exposes the MoPub mediation client singleton from the Android implementation through the common
 * IMoPubClient interface.
 */
using GoogleMobileAds.Android.Mediation.MoPub;
using GoogleMobileAds.Common.Mediation.MoPub;

namespace GoogleMobileAds.Mediation
{
    public class MoPubClientFactory
    {
        public static IMoPubClient MoPubInstance()
        {
            return MoPubClient.Instance;
        }
    }
}
