using Garvotor.Platform.DeviceInfo.Core.Impl;
using JetBrains.Annotations;

namespace Garvotor.Platform.DeviceInfo.Core.Factory
{
    [UsedImplicitly]
    public class DeviceInformationFactory
    {
        public DeviceInformationFactory() { }

        public static IDeviceInformation CreateDeviceInformation()
        {
            #if UNITY_ANDROID
                return new AndroidDeviceInformation();
            #else
                return new DefaultDeviceInformation();
            #endif
        }
    }
}
