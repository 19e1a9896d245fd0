// Stand-in for the Braze (Appboy-era) Unity SDK's Appboy.Models.InAppMessage (IInAppMessage and InAppMessageFactory): an in-app message read from the SDK's JSON (SDK stand-in, see README).
using SimpleJSON;

namespace Appboy.Models.InAppMessage
{
    public interface IInAppMessage
    {
        string Message { get; }
    }

    public class InAppMessageBase : IInAppMessage
    {
        private readonly string json;

        internal InAppMessageBase(JSONNode json)
        {
            this.json = json.ToString();
            Message = json["message"];
        }

        public string Message { get; private set; }

        public override string ToString()
        {
            return json;
        }
    }

    public static class InAppMessageFactory
    {
        public static IInAppMessage BuildInAppMessage(string inAppJSONString)
        {
            return new InAppMessageBase(JSON.Parse(inAppJSONString));
        }
    }
}
