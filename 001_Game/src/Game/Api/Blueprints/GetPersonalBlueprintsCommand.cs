/*
 * Fetches several personal blueprints in one GET, adding one id query parameter per requested id,
 * and maps the response into BlueprintDefinition objects. Unlike GetBlueprintsCommand, it reads an
 * array nested under a blueprints key instead of a top-level array. It also installs an
 * IgnorableCommandHandler as its request handler.
 */
using System.Collections.Generic;
using Game.Api.FreeMode;
using Game.GameData;
using Game.Utils;
using Game.Utils.Http;
using SimpleJSON;

namespace Game.Api.Blueprints
{
    public class GetPersonalBlueprintsCommand : Command<List<BlueprintDefinition>>
    {
        private readonly List<string> blueprintsIds;

        public GetPersonalBlueprintsCommand(List<string> blueprintsIds)
        {
            this.blueprintsIds = blueprintsIds;
        }

        public override bool WaitForResponse
        {
            get { return false; }
        }
        
        protected override IRequestHandler<JSONNode> GetRequestHandler()
        {
            return new IgnorableCommandHandler<List<BlueprintDefinition>>(this);
        }

        public override IHttpRequest CreateRequest()
        {
            string url = GetUrl("users/{userId}/blueprint");
            foreach (var blueprintId in blueprintsIds)
            {
                url = HttpUtils.AddQueryParameter(url, "id", blueprintId);
            }
            return HttpRequestFactory.Get(url);
        }

        protected override List<BlueprintDefinition> MapResponse(JSONNode response)
        {
            var blueprints = new List<BlueprintDefinition>();
            var jsonArray = response["blueprints"].AsArray;
            // When the blueprints entry yields no array, the result is an empty list.
            if (jsonArray == null)
            {
                return blueprints;
            }

            foreach (JSONNode jsonBlueprint in jsonArray)
            {
                blueprints.Add(new BlueprintDefinition(jsonBlueprint));    
            }

            return blueprints;
        }
    }
}
