/*
 * Uploads a new blueprint and returns the id that the server assigns to it.
 */
using Game.GameData;
using Game.Utils.Http;
using SimpleJSON;

namespace Game.Api.FreeMode
{
    public class SaveNewUserModelCommand : Command<string>
    {
        private readonly JSONClass _blueprint;

        /// <summary>
        /// As in EditUserModelCommand, fixedRows is removed from the JSON, and the body is built
        /// once and reused for each request.
        /// </summary>
        public SaveNewUserModelCommand(BlueprintDefinition blueprint)
        {
            _blueprint = blueprint.ToJson();
            _blueprint.Remove("fixedRows");
        }

        public override IHttpRequest CreateRequest()
        {
            string resource = GetUrl("users/{userId}/blueprint");
            // The edit command POSTs to a path that includes the id, whereas a new blueprint is
            // PUT to the collection path without one.
            return HttpRequestFactory.Put(resource, CreateRequestBody());
        }

        private JSONClass CreateRequestBody()
        {
            return _blueprint;
        }

        protected override string MapResponse(JSONNode response)
        {
            return response["id"].Value;
        }
    }

}
