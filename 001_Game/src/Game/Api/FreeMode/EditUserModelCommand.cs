/*
 * Sends an edited blueprint to the server as JSON and returns the version string that the server
 * sends back.
 */
using Game.GameData;
using Game.Utils.Http;
using SimpleJSON;

namespace Game.Api.FreeMode
{
    public class EditUserModelCommand : Command<string>
    {
        private readonly JSONClass _blueprint;
        private readonly string _blueprintId;

        /// <summary>
        /// The body is serialised once here with fixedRows stripped, so every request this command
        /// builds, retries included, posts the same JSON object.
        /// </summary>
        public EditUserModelCommand(BlueprintDefinition blueprint)
        {
            _blueprintId = blueprint.Id;
            _blueprint = blueprint.ToJson();
            _blueprint.Remove("fixedRows");
        }

        public override IHttpRequest CreateRequest()
        {
            // The blueprint id fills the {0} slot of the path.
            string resource = GetUrl("users/{userId}/blueprint/{0}", _blueprintId);
            return HttpRequestFactory.Post(resource, CreateRequestBody());
        }

        protected override string MapResponse(JSONNode response)
        {
            return response["version"];
        }

        private JSONClass CreateRequestBody()
        {
            return _blueprint;
        }
    }
}
