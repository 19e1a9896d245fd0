/*
 * Deletes a player's saved blueprint. The blueprint id is validated against the local inventory,
 * the item is removed there in PreProcess, and a DELETE is sent for the same id.
 */
using Game.Facades;
using Game.Utils.Http;

namespace Game.Api.FreeMode
{
    public class RemoveUserModelCommand : CommandVoid
    {
        private readonly string blueprintId;

        public RemoveUserModelCommand(string blueprintId)
        {
            this.blueprintId = blueprintId;
        }

        protected override Validation Validate()
        {
            // An id that is not found in the inventory is rejected with ItemNotFound.
            return Facades.AbstractFacade<InventoryFacade>.Instance.IsModelAlreadyOnInventory(blueprintId) ?
                Validation.Ok : new Validation(RejectCause.ItemNotFound);
        }

        protected override void PreProcess()
        {
            // The item is fetched by blueprint id first because RemovePersonalItem takes the item
            // itself, not the id.
            var item = Facades.AbstractFacade<InventoryFacade>.Instance.GetItemByBlueprintId(blueprintId);
            Facades.AbstractFacade<InventoryFacade>.Instance.RemovePersonalItem(item);
        }

        public override IHttpRequest CreateRequest()
        {         
            string resource = GetUrl("users/{userId}/blueprint/{0}", blueprintId);
            return HttpRequestFactory.Delete(resource);
        }    
    }
}
