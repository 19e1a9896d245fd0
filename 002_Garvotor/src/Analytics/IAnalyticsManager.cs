/*
 * Declares sending analytics events, bare or with a data dictionary, and revenue reports carrying
 * a receipt whose signature is optional.
 */
using System.Collections.Generic;

namespace Garvotor.Analytics
{
    public interface IAnalyticsManager
    {
        void SendEvent(string eventName);

        void SendEvent(string eventName, Dictionary<string, object> data);

        void SendRevenue(string productId, int quantity, decimal totalAmount, string receipt, string currency, string receiptsign = null);
    }
}
