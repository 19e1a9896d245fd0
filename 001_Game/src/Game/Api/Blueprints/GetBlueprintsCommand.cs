/*
 * Fetches several blueprints in one GET to the blueprints path and maps the top-level JSON array
 * of the response into BlueprintDefinition objects, with WaitForResponse overridden to false.
 */
using System.Collections.Generic;
using Game.GameData;
using Game.Utils;
using Game.Utils.Http;
using SimpleJSON;

namespace Game.Api.Blueprints
{
    public class GetBlueprintsCommand : Command<List<BlueprintDefinition>>
    {
        private readonly List<string> blueprintsIds;

        public GetBlueprintsCommand(List<string> blueprintsIds)
        {
            this.blueprintsIds = blueprintsIds;
        }

        public override bool WaitForResponse
        {
            get { return false; }
        }

        public override IHttpRequest CreateRequest()
        {
            string url = GetUrl("blueprints");
            // Each id adds another id query parameter through HttpUtils.AddQueryParameter, so two
            // ids give two id parameters; an empty list requests the bare path.
            foreach (var blueprintId in blueprintsIds)
            {
                url = HttpUtils.AddQueryParameter(url, "id", blueprintId);
            }
            return HttpRequestFactory.Get(url);
        }

        protected override List<BlueprintDefinition> MapResponse(JSONNode response)
        {
            var blueprints = new List<BlueprintDefinition>();
            var jsonArray = response.AsArray;
            // When the response is not an array, AsArray is null and the result is an empty list
            // rather than an error.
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
