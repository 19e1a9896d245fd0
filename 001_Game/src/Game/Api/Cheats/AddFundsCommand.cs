/*
 * A cheat that posts funds to the user's cheats/addFunds path. Validate rejects it with NotAllowed
 * when the Prod profile is active. The body wraps one fund entry in a funds array, errors go
 * through CheatCommandHandler, and WaitForResponse is true.
 */
using Game.Settings;
using Game.Utils;
using Game.Utils.Http;
using SimpleJSON;

namespace Game.Api.Cheats
{
    public class AddFundsCommand : CommandVoid
    {
        private readonly string type;
        private readonly int quantity;

        public AddFundsCommand(string type, int quantity)
        {
            this.type = type;
            this.quantity = quantity;
        }

        public override bool WaitForResponse
        {
            get { return true; }
        }

        public override IHttpRequest CreateRequest()
        {
            var url = GetUrl("users/{userId}/cheats/addFunds");
            return HttpRequestFactory.Post(url, CreateRequestBody());
        }
        
        private JSONClass CreateRequestBody()
        {
            var fundJsonBody = new JSONClass();
            fundJsonBody.Add("type", new JSONData(type));
            fundJsonBody.Add("quantity", new JSONData(quantity));

            // The body takes the shape {"funds": [{"type": type, "quantity": quantity}]}; for
            // example, type coins with quantity 100 gives a single entry in the array.
            var fundListJsonBody = new JSONArray();
            fundListJsonBody.Add(fundJsonBody);

            var body = new JSONClass();
            body.Add("funds", fundListJsonBody);

            return body;
        }

        protected override IRequestHandler<JSONNode> GetRequestHandler()
        {
            return new CheatCommandHandler<Garvotor.Utils.Void>(this);
        }

        protected override Validation Validate()
        {
            if (EnvironmentUtils.CheckProfiles(Profile.Prod.ToString())) return new Validation(RejectCause.NotAllowed);
            return Validation.Ok;
        }
    }
}
