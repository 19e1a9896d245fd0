/*
 * Android implementation that answers each device query by calling a matching method on a Java
 * helper object, which is built once per instance with the current Unity activity. Every getter
 * makes a fresh call across to Java and returns that method's string unchanged.
 */
using UnityEngine;

namespace Garvotor.Platform.DeviceInfo.Core.Impl
{
    public class AndroidDeviceInformation : IDeviceInformation
    {
        AndroidJavaObject deviceInfoJavaObject = new AndroidJavaObject("com.garvotor.platform.deviceinfo.DeviceInfo", GetUnityActivity());

        public AndroidDeviceInformation() { }

        public string GetLocale() { return deviceInfoJavaObject.Call<string>("getLocale"); }

        public string GetLanguage() { return deviceInfoJavaObject.Call<string>("getLanguage"); }

        public string GetRegionModifier() { return deviceInfoJavaObject.Call<string>("getRegionModifier"); }

        public string GetPlatform() { return deviceInfoJavaObject.Call<string>("getPlatform"); }

        /// <summary>
        /// The Java method is spelled getOSVersion, not getOsVersion, and Call looks methods up by
        /// their exact name.
        /// </summary>
        public string GetOsVersion() { return deviceInfoJavaObject.Call<string>("getOSVersion"); }

        public string GetDeviceModel() { return deviceInfoJavaObject.Call<string>("getDeviceModel"); }

        public string GetConnectionType() { return deviceInfoJavaObject.Call<string>("getConnectionType"); }

        public string GetCarrier() { return deviceInfoJavaObject.Call<string>("getCarrier"); }

        /// <summary>
        /// Static because the field initializer above calls it, and field initializers cannot use
        /// instance members.
        /// </summary>
        static AndroidJavaObject GetUnityActivity()
        {
            var unityPlayerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            var unityActivity = unityPlayerClass.GetStatic<AndroidJavaObject>("currentActivity");
            return unityActivity;
        }
    }
}
