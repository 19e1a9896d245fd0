// Stand-in for the Google Mobile Ads Unity plugin's GoogleMobileAds.Api.AdFailedToLoadEventArgs and Reward (v3 API; SDK stand-in, see README).
using System;

namespace GoogleMobileAds.Api
{
    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    public class Reward : EventArgs
    {
        public string Type { get; set; }
        public double Amount { get; set; }
    }
}
