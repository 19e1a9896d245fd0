/*
 * Turns an IronSourceError into a thrown Exception whose message includes the error's string form.
 */
using System;

namespace Garvotor.Ads.IronSource
{
    public static class IronSourceAdsUtils
    {
        public static void ThrowIronSourceException(IronSourceError error)
        {
            throw new Exception("ironSource error " + error);
        }
    }
}
