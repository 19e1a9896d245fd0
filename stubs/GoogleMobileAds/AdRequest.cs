// Stand-in for the Google Mobile Ads Unity plugin's GoogleMobileAds.Api.AdRequest and its Builder (v3 API; SDK stand-in, see README).
namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        private AdRequest(Builder builder) { }

        public class Builder
        {
            public AdRequest Build()
            {
                return new AdRequest(this);
            }
        }
    }
}
