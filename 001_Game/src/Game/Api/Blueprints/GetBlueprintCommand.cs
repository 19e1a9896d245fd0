/*
 * Fetches one blueprint by id with a GET to blueprints/{id} and builds a BlueprintDefinition from
 * the whole response. WaitForResponse is overridden to false, and nothing is stored locally.
 */
using Game.GameData;
using Game.Utils.Http;
using SimpleJSON;

namespace Game.Api.Blueprints
{
    public class GetBlueprintCommand : Command<BlueprintDefinition>
    {
        private readonly string blueprintId;
        
        public GetBlueprintCommand(string blueprintId)
        {
            this.blueprintId = blueprintId;
        }
        
        public override bool WaitForResponse
        {
            get { return false; }
        }
        
        public override IHttpRequest CreateRequest()
        {
            string url = GetUrl("blueprints/{0}", blueprintId);
            return HttpRequestFactory.Get(url);
        }
        
        protected override BlueprintDefinition MapResponse(JSONNode response)
        {
            return new BlueprintDefinition(response);
        }
    }
}
