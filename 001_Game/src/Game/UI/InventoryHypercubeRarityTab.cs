/*
 * One rarity tab of the hypercube inventory. It takes the facade's ordered item list for its
 * rarity, drops hidden items, stamps each item with its position and sorts owned items ahead of
 * unowned ones. It subscribes to hypercube item changes so that every inventory update rebuilds
 * the views, and it unsubscribes on destroy. Before each preview it rebuilds the blueprint list,
 * so the popup can browse the tab's current visible items.
 */
using System.Collections.Generic;
using System.Linq;
using Game.Data.Player.Inventory;
using Game.Facades;
using Game.PlayerData;
using UnityEngine.UI;

namespace Game.UI
{
    public class InventoryHypercubeRarityTab : InventoryRarityTab
    {
        private List<PreviewItemData> _itemsBlueprintsPreviewData;

        public override void Initialize(ModelRarity rarity, InventoryModelActions modelActions)
        {
            // The listener is registered before base.Initialize, which performs the first
            // OrderAndCreateItemsViews itself.
            AbstractFacade<InventoryFacade>.Instance.AddOnHypercubeItemsChangedListener(OrderAndCreateItemsViews);
            base.Initialize(rarity, modelActions);
        }

        protected override void FillWithInventoryItems()
        {
            // The Select overload with an index numbers the items after filtering, so Index counts
            // only visible items.
            _tabRarityItems = AbstractFacade<InventoryFacade>.Instance.GetOrderedInventoryItemList(_tabRarity)
                                                             .Where(IsItemVisible)
                                                             .Select(ItemWithIndex)
                                                             .ToList();          
        }

        protected override void OrderList()
        {
            _tabRarityItems.Reverse();
            // Owned items come before items with zero quantity; within each group a higher Index
            // comes first. Example: A(q0,i0), B(q3,i1), C(q1,i2) sorts to C, B, A.
            _tabRarityItems.Sort((a, b) =>
            {
                if (a.Quantity == 0 && b.Quantity == 0 || a.Quantity > 0 && b.Quantity > 0)
                {
                    return a.Index > b.Index ? -1 : 1;
                }

                return a.Quantity > 0 ? -1 : 1;
            });
        }

        protected override void OnPreviewModel(InventoryItem item)
        {
            UpdateBlueprintsId();
            OnPreviewInventoryModel(item.BlueprintId, item.BlueprintVersion, "InventoryModelPreviewPopup",
                                    _itemsBlueprintsPreviewData);
        }

        public override void UpdateBlueprintsId()
        {
            // Null entries are the dummy padding added by the base class and are dropped here.
            _itemsBlueprintsPreviewData = _tabRarityItems.Where(item => item != null)
                                                         .Where(IsItemVisible)
                                                         .Select(item => new PreviewItemData(item.BlueprintId,
                                                                                             item.BlueprintVersion))
                                                         .ToList();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            AbstractFacade<InventoryFacade>.Instance.RemoveOnHypercubeItemsChangedListener(OrderAndCreateItemsViews);
        }
    }
}
