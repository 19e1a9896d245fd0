/*
 * Stops a base spot and gives its model back. Validate rejects a missing spot or one in
 * SpotState.None. PreProcess adds one unit matching the spot's blueprint to inventory and then
 * removes the item from the spot, and the request PUTs an empty body to the spot's stop path.
 */
using Game.Data.Player.Base;
using Game.Data.Player.Inventory;
using Game.Facades;
using Game.PlayerData;
using Game.Utils.Http;
using SimpleJSON;

namespace Game.Api.Base
{
    public class StopSpotCommand : CommandVoid
    {
        private string spotId;
        
        public StopSpotCommand(string spotId)
        {
            this.spotId = spotId;
        }
        
        private InventoryFacade InventoryFacade => InventoryFacade.Instance;
        
        protected override Validation Validate()
        {
            var spot = BaseFacade.Instance.GetSpot(spotId);
            if (spot == null)
            {
                return new Validation(RejectCause.ItemNotFound);
            }
            if (spot.State == SpotState.None)
            {
                return new Validation(RejectCause.InvalidState);
            }

            return Validation.Ok;
        }

        protected override void PreProcess()
        {
            var spot = BaseFacade.Instance.GetSpot(spotId);
            // This return step matches the one in StartSpotCommand. Hypercubes are rebuilt from
            // the spot's blueprint fields, and other types copy an existing inventory item with
            // the same blueprint id. If no such item exists nothing is added, but the spot is
            // still emptied.
            if (spot.Type == ModelType.HYPERCUBE)
            {
                var hypercubeItem = new HypercubeInventoryItem(spot.BlueprintId, spot.DisplayName, spot.BlueprintId,
                    spot.BlueprintVersion, spot.Rarity, 1);
                InventoryFacade.AddItem(hypercubeItem, true);    
            }
            else
            {
                var inventoryItem = InventoryFacade.GetItemByBlueprintId(spot.BlueprintId);
                if(inventoryItem != null)
                {
                    InventoryFacade.AddItem(new PersonalInventoryItem(inventoryItem.BlueprintId, inventoryItem.BlueprintVersion,
                        inventoryItem.DisplayName, 1), true);    
                }
            }
            
            spot.RemoveItem();
        }

        public override IHttpRequest CreateRequest()
        {
            string url = GetUrl("users/{userId}/spots/{0}/stop", spotId);
            return HttpRequestFactory.Put(url, new JSONClass());
        }
    }
}
