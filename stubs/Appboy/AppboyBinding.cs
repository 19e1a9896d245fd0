// Stand-in for the Braze (Appboy-era) Unity SDK's Appboy.AppboyBinding: calls are accepted and reach no Braze service (SDK stand-in, see README).
using UnityEngine;

namespace Appboy
{
    public class AppboyBinding : MonoBehaviour
    {
        public static void RegisterAppboyPushMessages(string registrationId) { }

        public static void RequestFeedRefresh() { }

        public static void LogFeedDisplayed() { }

        public static void ChangeUser(string userId) { }

        /// <summary>
        /// Empty here; Braze SDK logs it.
        /// </summary>
        public static void LogCustomEvent(string eventName, System.Collections.Generic.Dictionary<string, object> properties) { }

        public static void SetCustomUserAttribute(string key, string value) { }
    }
}
