// Stand-in for the Amplitude Unity SDK's Amplitude client: events, user data and revenue are accepted and go nowhere (SDK stand-in, see README).
using System.Collections.Generic;

public class Amplitude
{
    private static readonly Amplitude instance = new Amplitude();

    private Amplitude() { }

    public static Amplitude getInstance()
    {
        return instance;
    }

    public void init(string apiKey) { }

    public void logEvent(string eventType, IDictionary<string, object> eventProperties) { }

    public void setUserId(string userId) { }

    public void setUserProperties(IDictionary<string, object> properties) { }

    public void logRevenue(string productId, int quantity, double price, string receipt, string receiptSignature) { }
}
