/*
 * Android provider that forwards configuration and display to a Java object created with the
 * current Unity activity. Configure passes only the attempt count, so the app id is ignored.
 * ShowWith passes the five texts by position, so their order must match the Java method's
 * parameters.
 */
using Garvotor.AppRater.Configuration;
using JetBrains.Annotations;
using UnityEngine;

namespace Garvotor.AppRater.Domain.Providers
{
    public class AppRaterAndroid : IAppRaterProvider
    {
        readonly string JAVA_METHOD_SHOW_APP_RATE = "showAppRateDialog";
        readonly string JAVA_METHOD_CONFIGURE = "configureAppRater";

        [UsedImplicitly]
        public AppRaterAndroid()
        {
            var unityPlayerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            var unityActivity = unityPlayerClass.GetStatic<AndroidJavaObject>("currentActivity");
            // Must run where Unity's current activity exists, because the Java object takes it as
            // its constructor argument.
            javaObject = new AndroidJavaObject("com.garvotor.apprater.AppRater", unityActivity);
        }

        private AndroidJavaObject javaObject; 

        public void Configure(string appId, int attemptsToShow)
        {
            javaObject.Call(JAVA_METHOD_CONFIGURE, attemptsToShow);
        }

        public void ShowWith(AppRaterData data)
        {
            javaObject.Call(JAVA_METHOD_SHOW_APP_RATE,
                data.Title,
                data.Message,
                data.RateNowLabel,
                data.RateLaterLabel,
                data.NotNowLabel);
        }
    }
}
