/*
 * Asks the server for the status of a player preset by id and returns the reply's "status" field
 * as a string, using the base request handler and the base validation, which always passes.
 */
using Game.Utils.Http;
using SimpleJSON;

namespace Game.Api.Cheats
{
    public class GetPlayerPresetsStatusCommand : Command<string>
    {
        private string _presetsId;

        public GetPlayerPresetsStatusCommand(string presetsId)
        {
            _presetsId = presetsId;
        }

        public override IHttpRequest CreateRequest()
        {
            string url = GetUrl("users/{userId}/cheats/presets/{0}/status", _presetsId);
            return HttpRequestFactory.Get(url);
        }

        protected override string MapResponse(JSONNode response)
        {
            return response["status"];
        }
    }
}
