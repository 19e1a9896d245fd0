/*
 * Holds a purchase receipt: a JSON payload, the raw receipt data, and an optional signature that
 * defaults to null.
 */
namespace Game.Shop.Transactions
{
    public class Receipt
    {
        public Receipt(SimpleJSON.JSONNode payload, string data, string signature = null)
        {
            Payload = payload;
            Data = data;
            Signature = signature;
        }

        public SimpleJSON.JSONNode Payload { get; private set; }
        public string Data { get; private set; }
        public string Signature { get; private set; }
    }
}
