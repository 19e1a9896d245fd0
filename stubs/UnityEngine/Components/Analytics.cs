// Stand-in for Unity Analytics (UnityEngine.Analytics.Analytics): custom events and the user id are accepted and go nowhere (engine stand-in; see README).
using System.Collections.Generic;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult
    {
        Ok,
        NotInitialized,
        AnalyticsDisabled
    }

    public static class Analytics
    {
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            return AnalyticsResult.Ok;
        }

        public static AnalyticsResult SetUserId(string userId)
        {
            return AnalyticsResult.Ok;
        }
    }
}
