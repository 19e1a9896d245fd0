/*
 * Static facade over the platform's device information. Each property read goes through
 * DeviceInformationInstance, which asks the factory for a new implementation every time. So on
 * Android, reading Locale and then Language builds two helper objects and two Java objects.
 */
using Garvotor.Platform.DeviceInfo.Core;
using Garvotor.Platform.DeviceInfo.Core.Factory;

namespace Garvotor.Platform.DeviceInfo
{
    public static class DeviceInformation
    {
        public static string Locale { get { return DeviceInformationInstance.GetLocale(); } }
        public static string Language { get { return DeviceInformationInstance.GetLanguage(); } }
        public static string RegionModifier { get { return DeviceInformationInstance.GetRegionModifier(); } }
        public static string Platform { get { return DeviceInformationInstance.GetPlatform(); } }
        public static string OsVersion { get { return DeviceInformationInstance.GetOsVersion(); } }
        public static string DeviceModel { get { return DeviceInformationInstance.GetDeviceModel(); } }
        public static string ConnectionType { get { return DeviceInformationInstance.GetConnectionType(); } }
        public static string Carrier { get { return DeviceInformationInstance.GetCarrier(); } }

        static IDeviceInformation DeviceInformationInstance
        {
            // The factory chooses the platform at compile time, not at run time.
            get { return DeviceInformationFactory.CreateDeviceInformation(); }
        }
    }
}
