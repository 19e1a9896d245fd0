/*
 * Sells one copy of an inventory model. Validation needs the item to exist with at least one copy,
 * and PreProcess takes it from the local inventory and applies the sell reward for its rarity. The
 * server is told through a PUT with an empty body.
 */
using Game.Facades;
using Game.PlayerData;
using Game.Trades;
using Game.Utils.Http;
using SimpleJSON;

namespace Game.Api.Inventories
{
    public class SellModelCommand : CommandVoid
    {
        private string modelId;

        public SellModelCommand(string modelId)
        {
            this.modelId = modelId;
        }

        private InventoryFacade InventoryFacade
        {
            get { return AbstractFacade<InventoryFacade>.Instance; }
        }

        protected override Validation Validate()
        {
            InventoryItem item = InventoryFacade.GetItemByModelId(modelId);
            // A missing item and a quantity of zero or less both give ItemNotFound.
            if (item == null || item.Quantity < 1)
            {
                return new Validation(RejectCause.ItemNotFound);
            }
            return Validation.Ok;
        }

        protected override void PreProcess()
        {
            InventoryItem item = InventoryFacade.GetItemByModelId(modelId);
            // The item reference fetched before TakeItem is still used afterwards to read its
            // rarity.
            InventoryFacade.TakeItem(item);
            Reward reward = InventoryFacade.GetItemSellReward(item.Rarity);
            reward.Apply();
        }

        public override IHttpRequest CreateRequest()
        {
            string resource = GetUrl("users/{userId}/inventory/{0}/sell", modelId);
            return HttpRequestFactory.Put(resource, new JSONClass());
        }
    }
}
