// Stand-in for the Amplitude Unity SDK's Amplitude client: each event (with its properties and the user id set), the user id and the user properties are printed as one Debug line each; revenue is accepted and goes nowhere (SDK stand-in, see README).
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Amplitude
{
    private static readonly Amplitude instance = new Amplitude();
    private string userId;

    private Amplitude() { }

    public static Amplitude getInstance()
    {
        return instance;
    }

    public void init(string apiKey) { }

    public void logEvent(string eventType, IDictionary<string, object> eventProperties)
    {
        Debug.Log("Amplitude event \"" + eventType + "\" " + Format(eventProperties) + " user " + userId);
    }

    public void setUserId(string userId)
    {
        this.userId = userId;
        Debug.Log("Amplitude user id " + userId);
    }

    public void setUserProperties(IDictionary<string, object> properties)
    {
        Debug.Log("Amplitude user properties " + Format(properties));
    }

    public void logRevenue(string productId, int quantity, double price, string receipt, string receiptSignature) { }

    private static string Format(IDictionary<string, object> properties)
    {
        return "{" + string.Join(", ", (properties ?? new Dictionary<string, object>()).Select(p => p.Key + ": " + p.Value)) + "}";
    }
}
