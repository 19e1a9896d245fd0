/*
 * Fallback used off Android: locale, language, region modifier and carrier are always "Unknown",
 * while platform, OS version and device model come from Unity's Application and SystemInfo.
 */
using UnityEngine;

namespace Garvotor.Platform.DeviceInfo.Core.Impl
{
    public class DefaultDeviceInformation : IDeviceInformation
    {
        public DefaultDeviceInformation() { }

        public string GetLocale() { return "Unknown"; }

        public string GetLanguage() { return "Unknown"; }

        public string GetRegionModifier() { return "Unknown"; }

        public string GetPlatform() { return Application.platform.ToString(); }

        public string GetOsVersion() { return SystemInfo.operatingSystem; }

        public string GetDeviceModel() { return SystemInfo.deviceModel; }

        public string GetConnectionType()
        {
            // Any local network, wired networks included, reports "WiFi"; carrier data reports
            // "Cellular"; no connection reports "None".
            switch (Application.internetReachability)
            {
                case NetworkReachability.ReachableViaLocalAreaNetwork:
                    return "WiFi";
                case NetworkReachability.ReachableViaCarrierDataNetwork:
                    return "Cellular";
                default:
                    return "None";
            }
        }

        public string GetCarrier() { return "Unknown"; }
    }
}
