// Stand-in for the AppsFlyer Unity SDK (v4 static API): attribution and events are accepted and go nowhere (SDK stand-in, see README).
using System.Collections.Generic;

public class AppsFlyer
{
    public static void setAppsFlyerKey(string key) { }

    public static void setAppID(string appId) { }

    public static void trackAppLaunch() { }

    public static void setCustomerUserID(string id) { }

    public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues) { }
}
