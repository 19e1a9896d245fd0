// Stand-in for the Firebase Unity SDK's Firebase.Analytics (FirebaseAnalytics and Parameter): events and user data are accepted and go nowhere (pre-2019 API; SDK stand-in, see README).
namespace Firebase.Analytics
{
    public static class FirebaseAnalytics
    {
        /// <summary>
        /// Does nothing here; Firebase Analytics records the event.
        /// </summary>
        public static void LogEvent(string name, params Parameter[] parameters) { }

        public static void SetUserId(string userId) { }

        public static void SetUserProperty(string name, string property) { }
    }

    public class Parameter
    {
        public Parameter(string parameterName, string parameterValue) { }

        public Parameter(string parameterName, long parameterValue) { }

        public Parameter(string parameterName, double parameterValue) { }
    }
}
