/*
 * Fetches a page of the player's personal inventory models changed since a point in time. The
 * command is marked neither wait-for-response nor fail-fast, and its errors go to a handler that
 * aborts instead of asking the player. Each model in the reply becomes a PersonalInventoryItem,
 * packed into a Page together with the lastUpdated value and the endOfNews flag.
 */
using System.Linq;
using Game.Facades;
using Game.Pagination;
using Game.PlayerData;
using Game.Utils;
using Game.Utils.Http;
using SimpleJSON;

namespace Game.Api.FreeMode
{
    public class GetUserModelsCommand : Command<Page<PersonalInventoryItem>>
    {
        public override bool WaitForResponse
        {
            get { return false; }
        }

        public override bool FailFast
        {
            get { return false; }
        }

        private InventoryFacade InventoryFacade
        {
            get { return Facades.AbstractFacade<InventoryFacade>.Instance; }
        }

        /// <summary>
        /// IgnorableCommandHandler answers server and connection errors with an Abort that is
        /// already complete, so RequestBroker fails the result without showing a retry popup.
        /// </summary>
        protected override IRequestHandler<JSONNode> GetRequestHandler()
        {
            return new IgnorableCommandHandler<Page<PersonalInventoryItem>>(this);
        }

        public override IHttpRequest CreateRequest()
        {
            string resource = GetUrl("users/{userId}/inventory/personal");
            // updatedFrom is the inventory's stored next-models token when there is one; a null or
            // empty token falls back to the current server time as a timestamp.
            resource = HttpUtils.AddQueryParameter(resource, "updatedFrom", string.IsNullOrEmpty(InventoryFacade.GetUserModelsNextToken()) ? 
            TimeHelper.GetTimestamp(TimeHelper.ServerTime).ToString() : InventoryFacade.GetUserModelsNextToken());
            return HttpRequestFactory.Get(resource);
        }

        protected override Page<PersonalInventoryItem> MapResponse(JSONNode response)
        {
            // endOfNews and lastUpdated are passed into the Page unchanged.
            bool endOfNews = response["endOfNews"].AsBool;
            JSONNode newsUpdatedTime = response["lastUpdated"];
            var models = response["models"].Childs.Select(MapItem).ToList();
            return new Page<PersonalInventoryItem>(models, newsUpdatedTime, endOfNews);
        }

        private static PersonalInventoryItem MapItem(JSONNode itemJson)
        {
            return new PersonalInventoryItem(itemJson);
        }
    }
}
