/*
 * Base class for one rarity tab. It owns the list of inventory items shown in a loop vertical
 * scroll, pads that list with null dummies and binds pooled item views as the scroll creates them.
 * Subclasses override FillWithInventoryItems, OrderList, OnPreviewModel and UpdateBlueprintsId.
 * OrderAndCreateItemsViews then runs clear, fill, order, pad, refill and text state in that order,
 * and subclasses hook it to facade change events. Created cells arrive through an Rx subject,
 * which sets each view up from the item at its index and tracks the non-dummy views so TabClosed
 * can turn off their new-item indicators. A tap places the model while the base building screen is
 * in editing mode and previews it otherwise.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Garvotor.Sound;
using Garvotor.Tasks;
using Garvotor.UI;
using Garvotor.Utils;
using Garvotor.Utils.Assets;
using Game.Data;
using Game.Data.Player.Inventory;
using Game.Logic;
using Game.Facades;
using Game.Metrics;
using Game.PlayerData;
using Game.Utils;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Game.UI
{
    public class InventoryRarityTab : MonoBehaviour, ILoopScrollContainer
    {
        /// <summary>
        /// Padding applies only to lists of 1 or 2 items, which are filled up to 3; an empty list
        /// stays empty so the no-models text shows.
        /// </summary>
        private const int MIN_DUMMY_ITEMS_NEEDED = 0;
        private const int MAX_DUMMY_ITEMS_NEEDED = 3;
        private const string TAP_ON_INV_ITEM_SOUND = "Select_model";

        public LoopVerticalScrollRect LoopScroll;
        public GameObject noModelsText;
        protected Action<string, int, string, List<PreviewItemData>> OnPreviewInventoryModel;

        /// <summary>
        /// Can hold null dummy entries at its end; positions match the scroll cell indices.
        /// </summary>
        protected List<InventoryItem> _tabRarityItems;
        protected ModelRarity _tabRarity;

        private List<InventoryItemView> _tabRarityItemsView;
        private Action<string> OnItemSelectedForPlace { get; set; }
        /// <summary>
        /// Completes when the GameObject is destroyed, through TakeUntilDestroy.
        /// </summary>
        private Subject<GameObject> _newItemEmitter;

        public virtual void Initialize(ModelRarity rarity, InventoryModelActions modelActions)
        {
            _newItemEmitter = new Subject<GameObject>();
            OnPreviewInventoryModel = modelActions.OnPreviewModel;
            OnItemSelectedForPlace = modelActions.OnModelSelectedForPlace;
            _tabRarity = rarity;
            var prefabName = GetPrefabName();

            var poolPrefabByName = new Dictionary<string, string>();
            // For ModelRarity.RARE the pool key is "rare" and the path is
            // "Prefabs/Popups/Inventory/RarityItems/InventoryItemrare".
            poolPrefabByName.Add(prefabName, string.Format("{0}{1}{2}", "Prefabs/Popups/Inventory/RarityItems/",
                                                           "InventoryItem", prefabName));
            LoopScroll.InitializePrefabsPool(this, poolPrefabByName);
            _tabRarityItems = new List<InventoryItem>();
            _tabRarityItemsView = new List<InventoryItemView>();
            SubscribeToNewItemSetUp();
            OrderAndCreateItemsViews();
            SetTextState();
        }

        private void SubscribeToNewItemSetUp()
        {
            _newItemEmitter.TakeUntilDestroy(gameObject)
                           .Subscribe(newItem =>
                           {
                               var rarityItem = newItem.GetComponent<InventoryItemView>();
                               // CurrentIndex indexes _tabRarityItems directly, so the scroll's
                               // totalCount must equal the list length.
                               var adjustedIndex = rarityItem.CurrentIndex;
                               var item = _tabRarityItems[adjustedIndex];
                               rarityItem.Setup(item, OnItemTap);
                               // Destroyed Unity views compare equal to null and are pruned before
                               // the new view is added.
                               _tabRarityItemsView.RemoveAll(iv => iv == null);
                               // Dummy cells are set up with a null item but are not tracked.
                               if (item != null)
                               {
                                   _tabRarityItemsView.Add(rarityItem);
                               }
                           });
        }

        private string GetPrefabName()
        {
            return _tabRarity.ToString().ToLower();
        }

        protected void OrderAndCreateItemsViews()
        {
            CleanItems();
            FillWithInventoryItems();
            OrderList();
            // Padding follows ordering, so the null dummies always sit at the end of the list.
            FillWithDummyItems();
            RefreshScrollCells();
            SetTextState();
        }

        protected virtual void FillWithInventoryItems()
        {
        }

        protected virtual void OrderList()
        {
        }

        private void FillWithDummyItems()
        {
            if (_tabRarityItems.Count <= MIN_DUMMY_ITEMS_NEEDED || _tabRarityItems.Count >= MAX_DUMMY_ITEMS_NEEDED)
            {
                return;
            }

            var itemsToFill = MAX_DUMMY_ITEMS_NEEDED - _tabRarityItems.Count;

            for (var i = 0; i < itemsToFill; i++)
            {
                _tabRarityItems.Add(null);
            }
        }

        private void RefreshScrollCells()
        {
            Debug.LogFormat("Init scroll cells: count {0}", _tabRarityItems.Count);
            // The handler is reassigned on every rebuild before the cells are refilled.
            LoopScroll.OnItemCreated = OnItemCreated;
            RefillCells(_tabRarityItems.Count);
        }

        private void OnItemCreated(GameObject itemGo)
        {
            _newItemEmitter.OnNext(itemGo);
        }

        public string GetTypeForItem(int itemIdx)
        {
            // Dummy cells take the first item's prefab type; padding exists only after at least
            // one real item, and the dummies are appended last, so index 0 is real.
            var item = _tabRarityItems[itemIdx] ?? _tabRarityItems[0];
            return item.Rarity.ToString().ToLower();
        }

        private void RefillCells(int count)
        {
            LoopScroll.ClearCells();
            LoopScroll.totalCount = count;
            LoopScroll.RefillCells();
        }

        private void SetTextState()
        {
            // Padding exists only alongside real items, so the text shows exactly when no real
            // items remain.
            noModelsText.SetActive(!_tabRarityItems.Any());
        }

        private void OnItemTap(InventoryItem item)
        {
            TaskConfiguredManager.Instance.Execute("ButtonPressed", new TaskParams());

            // The cast yields null when the visible screen is not a BaseBuildingScreen, which
            // leads to a preview.
            var currentUI = MonoBehaviourSingleton<UIManager>.Instance.GetVisibleScreen() as BaseBuildingScreen;
            if (currentUI != null && currentUI.Mode == BaseBuildingScreen.MainScreenMode.EDITING)
            {
                OnItemPlace(item);
            }
            else
            {
                OnPreviewModel(item);
            }

            // The sound plays after either branch, including a placement that was ignored.
            PlaySoundFx(TAP_ON_INV_ITEM_SOUND);
        }

        protected virtual void OnPreviewModel(InventoryItem item)
        {
        }

        private void OnItemPlace(InventoryItem item)
        {
            // Items with no quantity left cannot be placed; the tap then only plays the sound.
            if (item.Quantity <= 0)
            {
                return;
            }

            MonoBehaviourSingleton<AnalyticsManager>.Instance.SendEvent(MetricEvents.EVENT_INV_SELECT_MODEL,
                                                                        MetricsDataGenerator
                                                                            .DataForInventoriedItem(item
                                                                                                   .BlueprintId));
            OnItemSelectedForPlace(item.BlueprintId);
        }

        public virtual void UpdateBlueprintsId()
        {
        }

        private void PlaySoundFx(string audioClip)
        {
            MonoBehaviourSingleton<SoundManager>.Instance.PlayUISound(
                                                                      Resources.Load<AudioClip>(string.Format(
                                                                                                              "{0}{1}",
                                                                                                              "AudioClips/Fx/",
                                                                                                              audioClip)));
        }

        public void TabOpened()
        {
            // Opening and closing both mark the rarity seen; only closing also clears the
            // indicators.
            AbstractFacade<InventoryFacade>.Instance.ModelsRaritiesSeen(_tabRarity);
        }

        public void TabClosed()
        {
            AbstractFacade<InventoryFacade>.Instance.ModelsRaritiesSeen(_tabRarity);
            DisableUnseenItemsIndicator();
        }

        private void DisableUnseenItemsIndicator()
        {
            _tabRarityItemsView.ForEach(itemView =>
            {
                if (itemView != null)
                {
                    itemView.DisableNewItemIndicator();
                }
            });
        }

        private void CleanItems()
        {
            // The list is null until Initialize runs.
            if (_tabRarityItems != null)
            {
                _tabRarityItems.Clear();
            }
        }

        protected virtual void OnDestroy()
        {
            CleanItems();
        }

        protected InventoryItem ItemWithIndex(InventoryItem item, int index)
        {
            // Mutates the item passed in and returns that same instance, for use in a Select with
            // an index.
            item.Index = index;
            return item;
        }

        protected bool IsItemVisible(InventoryItem item)
        {
            // Empty items stay visible unless the hide-empty-models feature is enabled.
            return item.Quantity > 0 || !AbstractFacade<FeatureService>.Instance.IsHideEmptyModelsEnabled();
        }
    }
}
