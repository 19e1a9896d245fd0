/*
 * Wraps the player's inventory so UI and game code can add, take, rename and look up items and
 * track which ones are unseen. Callers can also subscribe to change events, read the item lists
 * and pagination state, and get counts. Almost every method forwards to PlayerInventory. The
 * facade adds its own logic in a few places: the unseen counter and type dispatch in AddItem,
 * quantity totals, the choice of branch in TakeItem, and the placement check.
 */
using System.Collections.Generic;
using Game.Data.Player.Inventory;
using Game.PlayerData;
using Game.Trades;

namespace Game.Facades {

    public class InventoryFacade : AbstractFacade<InventoryFacade> {

        /// <summary>
        /// Read once when the facade is built. All later calls and subscriptions go to that
        /// instance even if Player.Instance.Inventory changes afterwards.
        /// </summary>
        private PlayerInventory inventory = Player.Instance.Inventory;

        /// <summary>
        /// Listener pairs add and remove handlers on the inventory's events. A removal only takes
        /// effect when the same delegate that was added is passed in.
        /// </summary>
        public void AddOnHypercubeItemsChangedListener(PlayerInventory.ChangedEventHandler onChanged){
            inventory.HypercubeItemsChanged += onChanged;
        }

        public void RemoveOnHypercubeItemsChangedListener(PlayerInventory.ChangedEventHandler onChanged){
            inventory.HypercubeItemsChanged -= onChanged;
        }

        public void AddOnPersonalItemsChangedListener(PlayerInventory.ChangedEventHandler onChanged){
            inventory.PersonalItemsChanged += onChanged;
        }

        public void RemoveOnPersonalItemsChangedListener(PlayerInventory.ChangedEventHandler onChanged){
            inventory.PersonalItemsChanged -= onChanged;
        }

        public void MoveItemAsFirst(string modelId){
            inventory.MoveItemAsFirst(modelId);
        }

        public void AddLoadedPersonalItems(List<PersonalInventoryItem> currentPageItems){
            inventory.AddLoadedPersonalItems(currentPageItems);
        }

        /// <summary>
        /// The unseen counter goes up before the type check. An item that is neither a personal nor
        /// a hypercube item still counts when isUnseen is true, but no item is added.
        /// </summary>
        public void AddItem(InventoryItem item, bool isUnseen = true) {
            if (isUnseen) {
                AddUnseenItem();
            }
            // Each branch calls the typed AddItem overload on PlayerInventory and passes on the
            // unseen flag.
            if (item is PersonalInventoryItem) {
                inventory.AddItem(item as PersonalInventoryItem, isUnseen);
            }
            if (item is HypercubeInventoryItem) {
                inventory.AddItem(item as HypercubeInventoryItem, isUnseen);
            }
        }

        private void AddUnseenItem() {
            inventory.UnseenItemsCount++;
        }

        public List<InventoryItem> GetItems() {
            return inventory.Items;
        }

        /// <summary>
        /// Sums Quantity over every item. For example, items with quantities 3 and 1 give 4, while
        /// GetInventoryCount gives 2.
        /// </summary>
        public int GetInventoryItemsQuantity() {
            int result = 0;
            foreach (InventoryItem item in inventory.Items) {
                result += item.Quantity;
            }

            return result;
        }

        public int GetInventoryCount() {
            return inventory.Items.Count;
        }

        /// <summary>
        /// A null result from the blueprint lookup means the model is not in the inventory.
        /// </summary>
        public bool IsModelAlreadyOnInventory(string blueprintId) {
            return inventory.GetItemByBlueprintId(blueprintId) != null;
        }

        public string GetUserModelsNextToken() {
            return inventory.GetUserModelsNextToken();
        }

        public void SetPaginationCurrentPage(Pagination.Page<PersonalInventoryItem> currentPage) {
            inventory.SetPaginationCurrentPage(currentPage);
        }

        public bool IsLastPage() {
            return inventory.IsLastPage();
        }

        /// <summary>
        /// Any item that is not a HypercubeInventoryItem takes the personal path.
        /// </summary>
        public void TakeItem(InventoryItem item) {
            if (item is HypercubeInventoryItem) {
                inventory.TakeHypercubeItem(item);
            }
            else {
                inventory.TakePersonalItem(item);
            }
        }

        public void RemovePersonalItem(InventoryItem item) {
            inventory.RemovePersonalItem(item);
        }

        public InventoryItem GetItemByModelId(string modelId) {
            return inventory.GetItemByModelId(modelId);
        }

        public Reward GetItemSellReward(ModelRarity rarity) {
            return inventory.GetItemSellReward(rarity);
        }

        public int GetHypercubeModels() {
            return inventory.HypercubeModelsInInventory;
        }

        /// <summary>
        /// Overwrites the counter outright, unlike AddItem, which only increments it.
        /// </summary>
        public void SetUnseenItems(int unseenItems) {
            inventory.UnseenItemsCount = unseenItems;
        }

        public void RemoveFromUnseenItems(InventoryItem item) {
            inventory.RemoveFromUnseenItems(item);
        }

        public InventoryItem GetItemByBlueprintId(string blueprintId) {
            return inventory.GetItemByBlueprintId(blueprintId);
        }

        public void RenamePersonalItem(string blueprintId, string displayName) {
            inventory.RenamePersonalItem(blueprintId, displayName);
        }

        public void RemoveUnseenItemsListener(PlayerInventory.UnseenInventoryEventHandler onChanged){
            inventory.UnseenInventoryChanged -= onChanged;
        }

        public void AddUnseenItemsListener(PlayerInventory.UnseenInventoryEventHandler onChanged){
            inventory.UnseenInventoryChanged += onChanged;
        }

        public bool IsItemUnseen(InventoryItem item) {
            return inventory.IsItemUnseen(item);
        }

        public int GetUnseenItemsCount() {
            return inventory.UnseenItemsCount;
        }

        public void CalculateUnseenItems() {
            inventory.CalculateUnseenItems();
        }

        public void ModelsRaritiesSeen(ModelRarity tabRarity) {
            inventory.ModelsRaritiesSeen(tabRarity);
        }

        public List<InventoryItem> GetOrderedInventoryItemList(ModelRarity tabRarity) {
            return inventory.GetOrderedInventoryItemList(tabRarity);
        }

        public List<InventoryItem> GetOrderedPersonalInventoryItemList() {
            return inventory.GetOrderedPersonalInventoryItemList();
        }

        /// <summary>
        /// A personal item counts as placed once its quantity reaches 0. The blueprint must be in
        /// the inventory, because the item found is used without a null check.
        /// </summary>
        public bool IsPersonalItemPlaced(string blueprintId) {
            return GetItemByBlueprintId(blueprintId).Quantity == 0;
        }
    }
}
