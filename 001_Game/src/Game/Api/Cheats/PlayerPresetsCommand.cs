/*
 * Loads a player preset by id and turns the reply's "id" and "accessToken" into Credentials,
 * sending the request through CheatCommandHandler.
 */
using Game.Api.Accounts;
using Game.Utils.Http;
using SimpleJSON;

namespace Game.Api.Cheats
{
    public class PlayerPresetsCommand : Command<Credentials>
    {
        private string _presetsId;

        public PlayerPresetsCommand(string presetsId)
        {
            _presetsId = presetsId;
        }

        public override IHttpRequest CreateRequest()
        {
            // The path has no {userId} placeholder, so the URL is the same whether or not the
            // player is signed up.
            string url = GetUrl("users/cheats/presets/{0}", _presetsId);
            IHttpRequest request = HttpRequestFactory.Get(url);
            return request;
        }

        protected override Credentials MapResponse(JSONNode response)
        {
            return new Credentials(response["id"], response["accessToken"]);
        }

        protected override IRequestHandler<JSONNode> GetRequestHandler()
        {
            return new CheatCommandHandler<Credentials>(this);
        }
    }
}
