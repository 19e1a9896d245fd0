/*
 * Two exception types used by the provider. One reports an ad load that failed, carrying the SDK's
 * error message. The other reports a request made before the provider was initialized.
 */
using System;

namespace Garvotor.Ads.GoogleMobileAds
{
    public class AdRequestResponseFailedException : Exception
    {
        public AdRequestResponseFailedException(string msg) : base(msg)
        {
        }

        public AdRequestResponseFailedException(string msg, Exception cause) : base(msg, cause)
        {
        }
    }
    
    public class NotInitializedException : Exception
    {
        public NotInitializedException(string msg) : base(msg)
        {
        }

        public NotInitializedException(string msg, Exception cause) : base(msg, cause)
        {
        }
    }
}
