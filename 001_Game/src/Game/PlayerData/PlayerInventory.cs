/*
 * Holds the player's model inventory: hypercube and personal items, a sell reward per rarity, a
 * pagination cursor for loading personal items, and per-rarity lists of blueprint ids the player
 * has not yet looked at. Adding an item goes through PersistItem, which merges by model id and
 * records the blueprint id as new-unseen or repeated-unseen. Those lists are written to key-value
 * storage as comma-joined strings and read back in either constructor. Listeners learn of changes
 * through the hypercube, personal and unseen-count events. The unseen lists feed the item ordering
 * and the unseen total.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Game.Data.Player.Inventory;
using Game.Facades;
using Game.Metrics;
using Game.Pagination;
using Game.Settings;
using Game.Trades;
using Game.Utils;
using Game.Utils.Collections;
using SimpleJSON;
using UnityEngine;
using Game.Data.Player.Collections;

namespace Game.PlayerData
{
    public class PlayerInventory
    {
        /// <summary>
        /// Shared instance taken from GameInstances when the object is built;
        /// HasCompletedCollection queries it to learn whether an item's collection is now finished.
        /// </summary>
        private readonly CompletedCollectionListener _completedCollectionListener = GameInstances.completedCollectionListener;
        
        /// <summary>
        /// Storage keys for the repeated-unseen lists, one per rarity. Each equals
        /// "UNSEEN_REPEATED_" plus the enum name, the same key that
        /// PersistRepeatedItemByModelRarity and ModelsRaritiesSeen build, so all of them address
        /// the same entry.
        /// </summary>
        private String UNSEEN_REPEATED_INVENTORY_ITEMS_COMMON = "UNSEEN_REPEATED_COMMON";
        private String UNSEEN_REPEATED_INVENTORY_ITEMS_RARE = "UNSEEN_REPEATED_RARE";
        private String UNSEEN_REPEATED_INVENTORY_ITEMS_EXCEPTIONAL = "UNSEEN_REPEATED_EXCEPTIONAL";
        private String UNSEEN_REPEATED_INVENTORY_ITEMS_PERSONAL = "UNSEEN_REPEATED_PERSONAL";
        private String UNSEEN_REPEATED_INVENTORY_ITEMS_SHINY = "UNSEEN_REPEATED_SHINY";
        
        /// <summary>
        /// Storage keys for the new-unseen lists. Each equals "UNSEEN_" plus the enum name, as
        /// built in PersistItemByModelRarity and ModelsRaritiesSeen.
        /// </summary>
        private String UNSEEN_INVENTORY_ITEMS_COMMON = "UNSEEN_COMMON";
        private String UNSEEN_INVENTORY_ITEMS_RARE = "UNSEEN_RARE";
        private String UNSEEN_INVENTORY_ITEMS_EXCEPTIONAL = "UNSEEN_EXCEPTIONAL";
        private String UNSEEN_INVENTORY_ITEMS_PERSONAL = "UNSEEN_PERSONAL";
        private String UNSEEN_INVENTORY_ITEMS_SHINY = "UNSEEN_SHINY";
        
        public delegate void ChangedEventHandler();
        public delegate void UnseenInventoryEventHandler();
        
        private Dictionary<ModelRarity, Reward> rewards;
        public event ChangedEventHandler HypercubeItemsChanged;
        public event ChangedEventHandler PersonalItemsChanged;
        public event UnseenInventoryEventHandler UnseenInventoryChanged;
        
        /// <summary>
        /// Cached unseen total. It is rebuilt by CalculateUnseenItems, so it is stale between
        /// changes to the lists and a later recalculation.
        /// </summary>
        private int _unseenItems;
        private List<InventoryItem> _items;
        /// <summary>
        /// Blueprint ids of items added while not in the inventory and not yet seen, keyed by
        /// rarity. Both dictionaries are given all five rarity keys at init, so the indexers in
        /// this class find every rarity.
        /// </summary>
        private Dictionary<ModelRarity, List<string>> _unseenInventoryItems;
        /// <summary>
        /// Blueprint ids of items added again while already present, keyed by rarity. An id is
        /// appended on each repeat, so it can occur more than once.
        /// </summary>
        private Dictionary<ModelRarity, List<string>> _unseenRepeatedInventoryItems;
        /// <summary>
        /// Sum of the hypercube items' quantities. It is adjusted by the JSON constructor, by
        /// AddItem for hypercube items and by TakeHypercubeItem.
        /// </summary>
        private int _hypercubeModelsInInventory;
        private PaginationController _paginationController;
        

        /// <summary>
        /// Builds an empty inventory with the given rewards. The unseen lists are still restored
        /// from storage, but the unseen total is only computed on the first read of
        /// UnseenItemsCount.
        /// </summary>
        public PlayerInventory(Dictionary<ModelRarity, Reward> rewards)
        {
            this.rewards = rewards;
            _hypercubeModelsInInventory = 0;
            _items = new List<InventoryItem>();
            _paginationController = new PaginationController();
            InitUnseenInventoryItems();
        }

        /// <summary>
        /// Loads the inventory from server JSON. The "models" array gives hypercube items and the
        /// "rewards" object maps rarity names to rewards. The unseen lists are read from storage
        /// before the items, and the total is computed at the end.
        /// </summary>
        public PlayerInventory(JSONNode data)
        {
            _hypercubeModelsInInventory = 0;
            _items = new List<InventoryItem>();
            _paginationController = new PaginationController();
            InitUnseenInventoryItems();
            // In a debug build, a non-empty "cheat.inventory" property replaces the server models.
            // It is a comma-separated list, and each entry is passed as the first three
            // constructor arguments of a common hypercube item. For example, "a,b" gives two
            // items.
            var cheatInventory = Game.Settings.LocalProperties.GetString("cheat.inventory");
            if (Debug.isDebugBuild && !String.IsNullOrEmpty(cheatInventory))
            {
                var items = cheatInventory.Split(',');
                foreach (var item in items)
                {
                    var inventoryItem = new HypercubeInventoryItem(item, item, item, 1, ModelRarity.COMMON, 1);
                    _items.Add(inventoryItem);
                    _hypercubeModelsInInventory += inventoryItem.Quantity;
                }
            }
            else
            {
                foreach (var model in data["models"].AsArray)
                {
                    var inventoryItem = new HypercubeInventoryItem(model);
                    _items.Add(inventoryItem);
                    _hypercubeModelsInInventory += inventoryItem.Quantity;
                }
            }

            // Rewards are always read from the JSON, even when the cheat models were used. Each
            // key goes through EnumUtils.Parse, and a repeated rarity overwrites the earlier one.
            rewards = new Dictionary<ModelRarity, Reward>();
            var rewardsData = data["rewards"];
            foreach (var key in rewardsData.Keys)
            {
                var rarity = EnumUtils.Parse<ModelRarity>(key);
                rewards[rarity] = RewardHelper.GetReward(rewardsData[key]);
            }

            CalculateUnseenItems();
        }

        /// <summary>
        /// Returns the sell reward for a rarity, or null if no reward was loaded for it.
        /// </summary>
        public Reward GetItemSellReward(ModelRarity rarity)
        {
            Reward reward;
            if (rewards.TryGetValue(rarity, out reward))
            {
                return reward;
            }

            return null;
        }

        public int UnseenItemsCount
        {
            // Each read recomputes the total from the lists, so a value set earlier is replaced on
            // the next get.
            get
            {
                CalculateUnseenItems();
                return _unseenItems;
            }
            // Stores the count and raises UnseenInventoryChanged. The getter never raises the
            // event.
            set
            {
                this._unseenItems = value;
                if (UnseenInventoryChanged != null)
                {
                    UnseenInventoryChanged();
                }
            }
        }

        public List<InventoryItem> Items
        {
            // Returns the live list, not a copy, so callers that change it change this inventory.
            get { return _items; }
        }
        
        public Dictionary<ModelRarity, List<string>> UnseenInventoryItems
        {
            get
            {
                return _unseenInventoryItems;
            }
        }
        
        public Dictionary<ModelRarity, List<string>> UnseenRepeatedInventoryItems
        {
            get
            {
                return _unseenRepeatedInventoryItems;
            }
        }

        public int HypercubeModelsInInventory
        {
            get { return _hypercubeModelsInInventory; }
        }

        /// <summary>
        /// Copies counts, rewards and the item list from another inventory. The list reference is
        /// shared afterwards, so an item added to either inventory appears in both. Reading
        /// other.UnseenItemsCount recomputes the other's total first. The unseen lists and the
        /// pagination state are not copied.
        /// </summary>
        public void CopyDataFrom(PlayerInventory other)
        {
            _unseenItems = other.UnseenItemsCount;
            _hypercubeModelsInInventory = other.HypercubeModelsInInventory;
            rewards = other.rewards;
            _items = other.Items;
        }
        
        /// <summary>
        /// Stores a personal item, then bumps the player's personal model count through the facade
        /// and notifies listeners. The count is raised even when PersistItem only merged into an
        /// existing entry.
        /// </summary>
        public void AddItem(PersonalInventoryItem item, bool isUnseen = true)
        {
            PersistItem(item, isUnseen);
            AbstractFacade<PlayerFacade>.Instance.IncrementPersonalModelsCount();
            if (PersonalItemsChanged != null)
            {
                PersonalItemsChanged();
            }
        }
        
        /// <summary>
        /// Appends one loaded page of personal items as they are. There is no merge by model id, no
        /// unseen marking, no count change and no event.
        /// </summary>
        public void AddLoadedPersonalItems(List<PersonalInventoryItem> currentPageItems)
        {
            currentPageItems.ForEach(item =>
            {
                _items.Add(item);
            });
        }

        /// <summary>
        /// Stores a hypercube item, adds its quantity to the hypercube total and raises
        /// HypercubeItemsChanged. Then it may send a collectible metric.
        /// </summary>
        public void AddItem(HypercubeInventoryItem item, bool isUnseen = true)
        {
            PersistItem(item, isUnseen);
            _hypercubeModelsInInventory += item.Quantity;
            if (HypercubeItemsChanged != null)
            {
                HypercubeItemsChanged();
            }

            SendMetricsWhenIsCollectible(item);
        }

        /// <summary>
        /// Sends the collectible metric only when the player has collections and the item's
        /// blueprint is in the collection that owns it. The event includes the collection id and
        /// whether that collection is complete.
        /// </summary>
        private void SendMetricsWhenIsCollectible(InventoryItem item)
        {
            var collections = AbstractFacade<PlayerFacade>.Instance.GetPlayer().Collections;
            if (collections == null)
            {
                return;
            }
            var userCollection = collections.GetOwnerCollectionOf(item.BlueprintId);

            if (userCollection == null || !userCollection.Contains(item.BlueprintId))
            {
                return;
            }

            var data =
                MetricsDataGenerator.DataForObtainsCollectibleModel(item, userCollection.CollectionId,
                    HasCompletedCollection(userCollection));
            GameInstances.analyticsManager.SendEvent(MetricEvents.EVENT_MODEL_INVENTORY_COLLECTIBLE, data);
        }

        /// <summary>
        /// Registers a callback with the completed-collection listener. The result is true only if
        /// the listener calls the callback with this collection's id before OnCollectionCompleted
        /// returns. A later call cannot change the value already returned.
        /// </summary>
        private bool HasCompletedCollection(UserCollection userCollection)
        {
            var hasCompletedCollection = false;
            _completedCollectionListener.OnCollectionCompleted(CompletedCollectionFeature.SendCollectionFinishedEvent,
                collection => { hasCompletedCollection = collection.Equals(userCollection.CollectionId); });
            return hasCompletedCollection;
        }

        /// <summary>
        /// Merges by model id. If an entry exists, its quantity grows by the new item's quantity
        /// and the passed object is discarded. For example, an existing quantity of 2 plus an
        /// incoming 1 gives 3. Otherwise the item itself is added. When isUnseen is set, an
        /// existing entry is recorded in the repeated list and a new one in the new list.
        /// </summary>
        private void PersistItem(InventoryItem item, bool isUnseen)
        {
            InventoryItem persistedItem = GetItemByModelId(item.ModelId);
            if (persistedItem != null)
            {
                persistedItem.Quantity += item.Quantity;
                if (isUnseen)
                {
                    PersistRepeatedItemByModelRarity(item);
                }
            }
            else
            {
                _items.Add(item);
                if (isUnseen)
                {
                    PersistItemByModelRarity(item);
                }
            }
        }

        /// <summary>
        /// Lowers the item's quantity and the hypercube total by one. The item stays in the list
        /// even when its quantity reaches zero or below.
        /// </summary>
        public void TakeHypercubeItem(InventoryItem item)
        {
            item.Quantity--;
            _hypercubeModelsInInventory--;
            if (HypercubeItemsChanged != null)
            {
                HypercubeItemsChanged();
            }
        }

        /// <summary>
        /// Lowers a personal item's quantity by one and the facade's personal count by one, but
        /// leaves the item in the list; RemovePersonalItem is what removes the entry.
        /// </summary>
        public void TakePersonalItem(InventoryItem item)
        {
            item.Quantity--;
            AbstractFacade<PlayerFacade>.Instance.DecrementPersonalModelsCount();
            if (PersonalItemsChanged != null)
            {
                PersonalItemsChanged();
            }
        }

        /// <summary>
        /// Removes the entry whatever its quantity and lowers the facade's personal count by one.
        /// </summary>
        public void RemovePersonalItem(InventoryItem item)
        {
            _items.Remove(item);
            AbstractFacade<PlayerFacade>.Instance.DecrementPersonalModelsCount();
            if (PersonalItemsChanged != null)
            {
                PersonalItemsChanged();
            }
        }

        /// <summary>
        /// Bumps the version of the item with this model id. It throws a NullReferenceException if
        /// no such item exists.
        /// </summary>
        public void EditItem(string modelId)
        {
            var item = GetItemByModelId(modelId);
            item.IncrementVersion();
        }

        /// <summary>
        /// Finds the first item with an exactly matching id, or returns null. Model ids are unique
        /// here because PersistItem merges on them.
        /// </summary>
        public InventoryItem GetItemByModelId(string modelId)
        {
            return _items.FirstOrDefault(item => item.ModelId == modelId);
        }

        public InventoryItem GetItemByBlueprintId(string blueprintId)
        {
            return _items.FirstOrDefault(item => item.BlueprintId == blueprintId);
        }

        /// <summary>
        /// The lookup matches the given string against ModelId. It throws if no item matches and
        /// raises PersonalItemsChanged after the rename.
        /// </summary>
        public void RenamePersonalItem(string blueprintId, string displayName)
        {
            var item = GetItemByModelId(blueprintId);
            item.DisplayName = displayName;
            if (PersonalItemsChanged != null)
            {
                PersonalItemsChanged();
            }
        }

        /// <summary>
        /// Empties the items, the unseen total and both unseen lists, and deletes their storage
        /// keys. A fresh pagination controller restarts personal-item loading. The hypercube total
        /// is left as it was.
        /// </summary>
        public void ClearAll()
        {
            _unseenItems = 0;
            _items.Clear();
            _paginationController = new PaginationController();
            ClearUnseenInventoryItems();
        }
        
        /// <summary>
        /// Keeps the cursor from the last loaded page. GetUserModelsNextToken and IsLastPage read
        /// it back when the next page is requested.
        /// </summary>
        public void SetPaginationCurrentPage(Page<PersonalInventoryItem> currentPage)
        {
            _paginationController.NextToken = currentPage.NextToken;
            _paginationController.IsLast = currentPage.IsLast;
        }

        public string GetUserModelsNextToken()
        {
            return _paginationController.NextToken;
        }

        public bool IsLastPage()
        {
            return _paginationController.IsLast;
        }

        /// <summary>
        /// Returns the items of one rarity, with those whose blueprint is in the new-unseen list
        /// placed last. OrderBy sorts false before true and keeps the original order within each
        /// group. The repeated list is not consulted. The result is empty when the new-unseen
        /// dictionary is missing or has no keys.
        /// </summary>
        public List<InventoryItem> GetOrderedInventoryItemList(ModelRarity rarity)
        {
            var orderedList = new List<InventoryItem>();
            if (_unseenInventoryItems != null && _unseenInventoryItems.Count != 0)
            {
                orderedList = _items.FindAll(item => item.Rarity.Equals(rarity))
                    .OrderBy(item => _unseenInventoryItems[rarity].Contains(item.BlueprintId)).ToList();
            }
            
            return orderedList;
        }

        /// <summary>
        /// Returns personal items with the unseen ones first, in reverse of their list order,
        /// followed by the seen ones in list order. Here "unseen" covers both the new and the
        /// repeated list. For example, with items [A, B, C] where A and C are unseen, the result is
        /// [C, A, B].
        /// </summary>
        public List<InventoryItem> GetOrderedPersonalInventoryItemList()
        {
            var orderedList = new List<InventoryItem>();
            if (_unseenInventoryItems != null && _unseenInventoryItems.Count != 0)
            {
                var personalItems = _items.FindAll(item => item.Rarity.Equals(ModelRarity.PERSONAL));
                var unseenItems = personalItems.Where(IsItemUnseen).Reverse();
                var repeatedItems = personalItems.Where(item => !IsItemUnseen(item));
                orderedList = unseenItems.Concat(repeatedItems).ToList();
            }

            return orderedList;
        }
        
        /// <summary>
        /// Moves the first item whose blueprint id equals the argument to index 0. An index of zero
        /// or below leaves the list as it is, which covers an item already first and one not found.
        /// </summary>
        public void MoveItemAsFirst(string modelId)
        {
            var idx = _items.IndexOf(item => item.BlueprintId == modelId);
            if (idx > 0)
            {
                var item = _items[idx];
                _items.RemoveAt(idx);
                _items.Insert(0, item);
            }
        }

        /// <summary>
        /// True if the blueprint id is in either unseen list for the item's rarity. The dictionary
        /// indexer throws for a rarity outside the five keys.
        /// </summary>
        public bool IsItemUnseen(InventoryItem inventoryItem)
        {
            return _unseenInventoryItems[inventoryItem.Rarity].Any(item => item.Equals(inventoryItem.BlueprintId)) ||
                   _unseenRepeatedInventoryItems[inventoryItem.Rarity].Any(item => item.Equals(inventoryItem.BlueprintId));
        }

        /// <summary>
        /// Marks a whole rarity as seen by emptying both of its lists in memory and deleting both
        /// storage keys. The cached total is not recomputed here.
        /// </summary>
        public void ModelsRaritiesSeen(ModelRarity rarity)
        {
            if (_unseenInventoryItems.ContainsKey(rarity))
            {
                _unseenInventoryItems[rarity].Clear();
                GameInstances.storage.DeleteKey($"UNSEEN_{rarity}");
            }

            if (_unseenRepeatedInventoryItems.ContainsKey(rarity))
            {
                _unseenRepeatedInventoryItems[rarity].Clear();
                GameInstances.storage.DeleteKey($"UNSEEN_REPEATED_{rarity}");
            }
        }

        /// <summary>
        /// Appends the blueprint id to the new-unseen list, then rewrites the whole list to storage
        /// as a comma-joined string. For example, ["x", "y"] is stored as "x,y" under UNSEEN_COMMON
        /// for a common item.
        /// </summary>
        private void PersistItemByModelRarity(InventoryItem item)
        {
            var rarityKey = !String.IsNullOrEmpty(item.Rarity.ToString()) ? item.Rarity : ModelRarity.COMMON;
            _unseenInventoryItems[rarityKey].Add(item.BlueprintId);
            var joinedUnseenItems = String.Join(",", _unseenInventoryItems[item.Rarity].ToArray());
            GameInstances.storage.SetString($"UNSEEN_{item.Rarity.ToString()}", joinedUnseenItems);
        }
        
        /// <summary>
        /// Same as PersistItemByModelRarity, but for the repeated list and the UNSEEN_REPEATED_
        /// key. Repeats append the id again, so two repeats of "x" store "x,x".
        /// </summary>
        private void PersistRepeatedItemByModelRarity(InventoryItem item)
        {
            var rarityKey = !String.IsNullOrEmpty(item.Rarity.ToString()) ? item.Rarity : ModelRarity.COMMON;
            _unseenRepeatedInventoryItems[rarityKey].Add(item.BlueprintId);
            var joinedUnseenRepeatedItems = String.Join(",", _unseenRepeatedInventoryItems[item.Rarity].ToArray());
            GameInstances.storage.SetString($"UNSEEN_REPEATED_{item.Rarity.ToString()}", joinedUnseenRepeatedItems);
        }
        
        /// <summary>
        /// Empties each rarity list in place and deletes each storage key. The null checks cover
        /// lists that were never initialised.
        /// </summary>
        private void ClearUnseenInventoryItems()
        {
            if (_unseenInventoryItems != null)
            {
                _unseenInventoryItems[ModelRarity.COMMON].Clear();
                _unseenInventoryItems[ModelRarity.RARE].Clear();
                _unseenInventoryItems[ModelRarity.EXCEPTIONAL].Clear();
                _unseenInventoryItems[ModelRarity.PERSONAL].Clear();
                _unseenInventoryItems[ModelRarity.SHINY].Clear();
                GameInstances.storage.DeleteKey(UNSEEN_INVENTORY_ITEMS_COMMON);
                GameInstances.storage.DeleteKey(UNSEEN_INVENTORY_ITEMS_RARE);
                GameInstances.storage.DeleteKey(UNSEEN_INVENTORY_ITEMS_EXCEPTIONAL);
                GameInstances.storage.DeleteKey(UNSEEN_INVENTORY_ITEMS_PERSONAL);
                GameInstances.storage.DeleteKey(UNSEEN_INVENTORY_ITEMS_SHINY);
            }
            
            if (_unseenRepeatedInventoryItems != null)
            {
                _unseenRepeatedInventoryItems[ModelRarity.COMMON].Clear();
                _unseenRepeatedInventoryItems[ModelRarity.RARE].Clear();
                _unseenRepeatedInventoryItems[ModelRarity.EXCEPTIONAL].Clear();
                _unseenRepeatedInventoryItems[ModelRarity.PERSONAL].Clear();
                _unseenRepeatedInventoryItems[ModelRarity.SHINY].Clear();
                GameInstances.storage.DeleteKey(UNSEEN_REPEATED_INVENTORY_ITEMS_COMMON);
                GameInstances.storage.DeleteKey(UNSEEN_REPEATED_INVENTORY_ITEMS_RARE);
                GameInstances.storage.DeleteKey(UNSEEN_REPEATED_INVENTORY_ITEMS_EXCEPTIONAL);
                GameInstances.storage.DeleteKey(UNSEEN_REPEATED_INVENTORY_ITEMS_PERSONAL);
                GameInstances.storage.DeleteKey(UNSEEN_REPEATED_INVENTORY_ITEMS_SHINY);
            }
            
        }

        /// <summary>
        /// Restores both unseen dictionaries from storage. Both constructors call this, so the
        /// lists survive a restart even though the items are reloaded.
        /// </summary>
        private void InitUnseenInventoryItems()
        {
            InitNewUnseenItems();
            
            InitRepeatedInventoryItems();
        }

        /// <summary>
        /// Starts every rarity with an empty list, then replaces it with the split stored string
        /// when the key holds a non-empty value. The empty-string default leaves an absent key as
        /// an empty list rather than one blank id.
        /// </summary>
        private void InitRepeatedInventoryItems()
        {
            _unseenRepeatedInventoryItems = new Dictionary<ModelRarity, List<string>>
            {
                {ModelRarity.COMMON, new List<string>()},
                {ModelRarity.RARE, new List<string>()},
                {ModelRarity.EXCEPTIONAL, new List<string>()},
                {ModelRarity.SHINY, new List<string>()},
                {ModelRarity.PERSONAL, new List<string>()}
            };

            var unseenRepeatedCommonIds = GameInstances.storage.GetString(UNSEEN_REPEATED_INVENTORY_ITEMS_COMMON, String.Empty);
            if (!String.IsNullOrEmpty(unseenRepeatedCommonIds))
            {
                _unseenRepeatedInventoryItems[ModelRarity.COMMON] = unseenRepeatedCommonIds.Split(',').ToList();
            }
            
            var unseenRepeatedRareIds = GameInstances.storage.GetString(UNSEEN_REPEATED_INVENTORY_ITEMS_RARE, String.Empty);
            if (!String.IsNullOrEmpty(unseenRepeatedRareIds))
            {
                _unseenRepeatedInventoryItems[ModelRarity.RARE] = unseenRepeatedRareIds.Split(',').ToList();
            }
            
            var unseenRepeatedExceptionalIds = GameInstances.storage.GetString(UNSEEN_REPEATED_INVENTORY_ITEMS_EXCEPTIONAL, String.Empty);
            if (!String.IsNullOrEmpty(unseenRepeatedExceptionalIds))
            {
                _unseenRepeatedInventoryItems[ModelRarity.EXCEPTIONAL] = unseenRepeatedExceptionalIds.Split(',').ToList();
            }
            
            var unseenRepeatedPersonalIds = GameInstances.storage.GetString(UNSEEN_REPEATED_INVENTORY_ITEMS_PERSONAL, String.Empty);
            if (!String.IsNullOrEmpty(unseenRepeatedPersonalIds))
            {
                _unseenRepeatedInventoryItems[ModelRarity.PERSONAL] = unseenRepeatedPersonalIds.Split(',').ToList();
            }
            
            var unseenRepeatedShinyIds = GameInstances.storage.GetString(UNSEEN_REPEATED_INVENTORY_ITEMS_SHINY, String.Empty);
            if (!String.IsNullOrEmpty(unseenRepeatedShinyIds))
            {
                _unseenRepeatedInventoryItems[ModelRarity.SHINY] = unseenRepeatedShinyIds.Split(',').ToList();
            }
        }
        
        /// <summary>
        /// Same restore as InitRepeatedInventoryItems, for the new-unseen keys.
        /// </summary>
        private void InitNewUnseenItems()
        {
            _unseenInventoryItems = new Dictionary<ModelRarity, List<string>>
            {
                {ModelRarity.COMMON, new List<string>()},
                {ModelRarity.RARE, new List<string>()},
                {ModelRarity.EXCEPTIONAL, new List<string>()},
                {ModelRarity.SHINY, new List<string>()},
                {ModelRarity.PERSONAL, new List<string>()}
            };

            var unseenCommonIds = GameInstances.storage.GetString(UNSEEN_INVENTORY_ITEMS_COMMON, String.Empty);
            if (!String.IsNullOrEmpty(unseenCommonIds))
            {
                _unseenInventoryItems[ModelRarity.COMMON] = unseenCommonIds.Split(',').ToList();
            }
            
            var unseenRareIds = GameInstances.storage.GetString(UNSEEN_INVENTORY_ITEMS_RARE, String.Empty);
            if (!String.IsNullOrEmpty(unseenRareIds))
            {
                _unseenInventoryItems[ModelRarity.RARE] = unseenRareIds.Split(',').ToList();
            }
            
            var unseenExceptionalIds = GameInstances.storage.GetString(UNSEEN_INVENTORY_ITEMS_EXCEPTIONAL, String.Empty);
            if (!String.IsNullOrEmpty(unseenExceptionalIds))
            {
                _unseenInventoryItems[ModelRarity.EXCEPTIONAL] = unseenExceptionalIds.Split(',').ToList();
            }
            
            var unseenPersonalIds = GameInstances.storage.GetString(UNSEEN_INVENTORY_ITEMS_PERSONAL, String.Empty);
            if (!String.IsNullOrEmpty(unseenPersonalIds))
            {
                _unseenInventoryItems[ModelRarity.PERSONAL] = unseenPersonalIds.Split(',').ToList();
            }
            
            var unseenShinyIds = GameInstances.storage.GetString(UNSEEN_INVENTORY_ITEMS_SHINY, String.Empty);
            if (!String.IsNullOrEmpty(unseenShinyIds))
            {
                _unseenInventoryItems[ModelRarity.SHINY] = unseenShinyIds.Split(',').ToList();
            }
        }

        /// <summary>
        /// Sums the sizes of all ten lists, with duplicates counted each time. For example, two new
        /// common ids and one rare id repeated twice give 2 + 2 = 4. The event is not raised here.
        /// </summary>
        public void CalculateUnseenItems()
        {
            _unseenItems = _unseenInventoryItems[ModelRarity.COMMON].Count + _unseenRepeatedInventoryItems[ModelRarity.COMMON].Count +
                           _unseenInventoryItems[ModelRarity.RARE].Count + _unseenRepeatedInventoryItems[ModelRarity.RARE].Count + 
                           _unseenInventoryItems[ModelRarity.EXCEPTIONAL].Count + _unseenRepeatedInventoryItems[ModelRarity.EXCEPTIONAL].Count + 
                           _unseenInventoryItems[ModelRarity.PERSONAL].Count + _unseenRepeatedInventoryItems[ModelRarity.PERSONAL].Count +
                           _unseenInventoryItems[ModelRarity.SHINY].Count + _unseenRepeatedInventoryItems[ModelRarity.SHINY].Count;
        }

        /// <summary>
        /// Removes every occurrence of the blueprint id from both lists for the item's rarity. Only
        /// the in-memory lists change; storage keeps the old strings until that rarity's key is
        /// next rewritten or deleted. The total is not recomputed.
        /// </summary>
        public void RemoveFromUnseenItems(InventoryItem item)
        {
            if (IsItemUnseen(item))
            {
                _unseenInventoryItems[item.Rarity].RemoveAll((i => i.Equals(item.BlueprintId)));
                _unseenRepeatedInventoryItems[item.Rarity].RemoveAll((i => i.Equals(item.BlueprintId)));
            }
        }
    }
}
