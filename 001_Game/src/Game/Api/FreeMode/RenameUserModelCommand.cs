/*
 * Renames a saved blueprint both in the local inventory and on the server, and returns the version
 * string from the reply.
 */
using Game.Facades;
using Game.Utils.Http;
using SimpleJSON;

namespace Game.Api.FreeMode
{
    public class RenameUserModelCommand : Command<string>
    {
        private string _blueprintId;
        private string _displayName;

        public RenameUserModelCommand(string blueprintId, string displayName)
        {
            _blueprintId = blueprintId;
            _displayName = displayName;
        }

        public override IHttpRequest CreateRequest()
        {
            string resource = GetUrl("users/{userId}/blueprint/{0}/rename", _blueprintId);
            // The body is the plain display name string, not a JSON object.
            return HttpRequestFactory.Put(resource, _displayName);
        }

        protected override void PreProcess()
        {
            // The local rename goes through InventoryFacade with the same id and name that are
            // sent to the server.
            Facades.AbstractFacade<InventoryFacade>.Instance.RenamePersonalItem(_blueprintId, _displayName);
        }

        protected override string MapResponse(JSONNode response)
        {
            return response["version"];
        }
    }
}
