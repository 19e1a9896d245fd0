/*
 * Fetches a friend's personal blueprint with a GET to
 * users/{userId}/friends/{friend}/blueprints/{blueprint}. The format arguments go friend id first,
 * then blueprint id, to fill {0} and {1}. The response becomes a BlueprintDefinition, with
 * WaitForResponse overridden to false.
 */
using Game.GameData;
using Game.Utils.Http;
using SimpleJSON;

namespace Game.Api.Blueprints
{
    public class GetFriendPersonalBlueprintCommand : Command<BlueprintDefinition>
    {
        private string _blueprintId;
        private string _friendUserId;

        public GetFriendPersonalBlueprintCommand(string blueprintId, string friendUserId)
        {
            _blueprintId = blueprintId;
            _friendUserId = friendUserId;
        }

        public override bool WaitForResponse
        {
            get { return false; }
        }

        public override IHttpRequest CreateRequest()
        {
            string url = GetUrl("users/{userId}/friends/{0}/blueprints/{1}", _friendUserId, _blueprintId);
            return HttpRequestFactory.Get(url);
        }

        protected override BlueprintDefinition MapResponse(JSONNode response)
        {
            return new BlueprintDefinition(response);
        }
    }
}
