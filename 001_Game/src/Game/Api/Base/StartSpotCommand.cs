/*
 * Places an inventory model on a base spot. Validate requires at least one matching item in
 * inventory, a spot that exists and is unlocked, and matching shininess: shiny spots take only
 * SHINY items, and other spots take no SHINY item. PreProcess takes the item from inventory,
 * returns one unit matching the spot's current blueprint when the spot is productive, and then
 * places the new item. CreateRequest PUTs to a path that carries the spot id, model type and model
 * id.
 */
using Game.Data.Player;
using Game.Data.Player.Base;
using Game.Data.Player.Inventory;
using Game.Facades;
using Game.PlayerData;
using Game.Utils;
using Game.Utils.Http;
using SimpleJSON;

namespace Game.Api.Base
{
    public class StartSpotCommand : CommandVoid
    {
        private string spotId;
        private string modelId;
        private ModelType modelType;
        
        public StartSpotCommand(string spotId, string modelId, ModelType modelType)
        {
            this.spotId = spotId;
            this.modelId = modelId;
            this.modelType = modelType;
        }
        
        private BaseFacade BaseFacade => BaseFacade.Instance;
        
        private InventoryFacade InventoryFacade => InventoryFacade.Instance;
        
        protected override Validation Validate()
        {
            var item = InventoryFacade.GetItemByModelId(modelId);
            if (item == null || item.Quantity < 1)
            {
                return new Validation(RejectCause.ItemNotFound);
            }

            var spot = BaseFacade.GetSpot(spotId);
            if(spot == null)
            {
                return new Validation(RejectCause.ItemNotFound);
            }

            if(spot.IsLocked)
            {
                return new Validation(RejectCause.Locked);
            }
            
            // Together the two rarity checks require spot.IsShiny to equal whether the item is
            // SHINY. For example, a SHINY item on a non-shiny spot passes the first check but
            // fails the second.
            if (spot.IsShiny && item.Rarity != ModelRarity.SHINY)
            {
                return new Validation(RejectCause.RarityNotAllowed);
            }
            
            if (!spot.IsShiny && item.Rarity == ModelRarity.SHINY)
            {
                return new Validation(RejectCause.RarityNotAllowed);
            }

            return Validation.Ok;
        }

        protected override void PreProcess()
        {
            var item = InventoryFacade.GetItemByModelId(modelId);
            InventoryFacade.TakeItem(item);
            var spot = BaseFacade.GetSpot(spotId);

            
            // Only a productive spot gives a unit back before the new item replaces it. A
            // hypercube is rebuilt from the spot's own blueprint fields. Any other type needs an
            // inventory item with the same blueprint id to copy from, and nothing is returned when
            // none exists.
            if(spot.IsProductive)
            {
                if (spot.Type == ModelType.HYPERCUBE)
                {
                    var hypercubeItem = new HypercubeInventoryItem(spot.BlueprintId, spot.DisplayName, spot.BlueprintId,
                        spot.BlueprintVersion, spot.Rarity, 1);
                    InventoryFacade.AddItem(hypercubeItem, true);    
                }
                else
                {
                    var inventoryItem = InventoryFacade.GetItemByBlueprintId(spot.BlueprintId);
                    if (inventoryItem != null)
                    {
                        InventoryFacade.AddItem(new PersonalInventoryItem(inventoryItem.BlueprintId, inventoryItem.BlueprintVersion,
                            inventoryItem.DisplayName, 1), true);    
                    }
                }
            }
            
            spot.PlaceItem(item);
        }

        public override IHttpRequest CreateRequest()
        {
            string url = GetUrl("users/{userId}/spots/{0}/start/{1}/{2}", spotId, modelType, modelId);
            return HttpRequestFactory.Put(url, new JSONClass());
        }
    }
}
