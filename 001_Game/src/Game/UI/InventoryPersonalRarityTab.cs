/*
 * A rarity tab for the player's personal models, loaded page by page. It lists the personal
 * inventory items in facade order and rebuilds them whenever the personal items change. Another
 * page is fetched when the load button is pressed, or when the scroll reaches a normalized
 * position of 1 while no load is running and the last load did not fail. Either way, nothing is
 * fetched once the facade reports the last page. While a page loads, an animator and a dummy cell
 * are reparented to show progress; on success, the items are refilled from the facade and the
 * cells refilled from the end. A free-mode button closes the inventory popup and opens free mode
 * from its close callback.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Garvotor.UI;
using Garvotor.Utils;
using Game.Data.Player.Inventory;
using Game.Facades;
using Game.Logic.FreeMode;
using Game.Pagination;
using Game.PlayerData;
using UnityEngine;
using UnityEngine.UI;

namespace Game.UI
{
    public class InventoryPersonalRarityTab : InventoryRarityTab
    {
        private static readonly string START_LOADING_ANIM = "startLoading";
        private static readonly string FINISH_LOADING_ANIM = "finishLoading";
        private static readonly string ERROR_LOADING_ANIM = "errorLoading";
        private const int MAX_COLUMNS = 3;

        public Button FreeModeBtn;
        public Button LoadModelsButton;
        public Animator LoadModelsAnimator;
        public Transform DummyItemForLoading;

        private List<PreviewItemData> _itemsPersonalBlueprintsPreviewData;

        /// <summary>
        /// Resolved through the facade singleton on every access.
        /// </summary>
        private InventoryFacade InventoryFacade => AbstractFacade<InventoryFacade>.Instance;

        private bool _loading;
        private bool _loadingFailed;

        public override void Initialize(ModelRarity rarity, InventoryModelActions modelActions)
        {
            LoadModelsButton.onClick.AddListener(LoadMoreModels);
            FreeModeBtn.onClick.AddListener(GoToFreeMode);
            InventoryFacade.AddOnPersonalItemsChangedListener(OrderAndCreateItemsViews);
            base.Initialize(rarity, modelActions);
        }

        private void GoToFreeMode()
        {
            // First throws InvalidOperationException when no active popup is an InventoryPopup.
            var popup = MonoBehaviourSingleton<UIManager>.Instance.GetActivePopups()
                                                         .First(activePopup => activePopup is InventoryPopup);
            // Free mode is entered only after the popup has finished closing, through this
            // callback.
            popup.SetPopupClosedCallback(OpenFreeMode);
            popup.Close();
        }

        private void OpenFreeMode(UIPopup popup, UIPopupResult result)
        {
            var freeModeNavigationService = new FreeModeService();
            freeModeNavigationService.GoToFreeMode(string.Empty, string.Empty, "inventory",
                                                   Logic.GameState.Home, new FreeModeEmptyModelLoader());
        }

        private void LoadMoreModels()
        {
            if (InventoryFacade.IsLastPage())
            {
                return;
            }

            // Cancels any page request still running on this component, so only one GetMoreModels
            // is awaited at a time.
            StopAllCoroutines();
            StartCoroutine(GetMoreModels());
        }

        private void Update()
        {
            // Polled every frame; after a failed load, _loadingFailed blocks this path, and only
            // the load button can start another request.
            var scrollToTheBottom = LoopScroll.normalizedPosition.y >= 1f;
            if (scrollToTheBottom && !_loading && !_loadingFailed)
            {
                LoadMoreModels();
            }
        }

        protected override void FillWithInventoryItems()
        {
            _tabRarityItems = InventoryFacade.GetOrderedPersonalInventoryItemList()
                                            .Where(IsItemVisible)
                                            .Select(ItemWithIndex)
                                            .ToList(); 
        }

        protected override void OrderList()
        {    
            //Don't order it.
        }

        protected override void OnPreviewModel(InventoryItem item)
        {
            OnPreviewInventoryModel(item.BlueprintId, item.BlueprintVersion, "InventoryPersonalModelPreviewPopup",
                                    _itemsPersonalBlueprintsPreviewData);
        }

        public override void UpdateBlueprintsId()
        {
            _itemsPersonalBlueprintsPreviewData = new List<PreviewItemData>();
            foreach (var item in _tabRarityItems)
            {
                // Null entries are base-class padding and get no preview entry.
                if (IsDummyItem(item))
                {
                    continue;
                }
                _itemsPersonalBlueprintsPreviewData.Add(new PreviewItemData(item.BlueprintId, item.BlueprintVersion));
            }
        }

        private static bool IsDummyItem(InventoryItem item)
        {
            return item == null;
        }

        private IEnumerator GetMoreModels()
        {
            // On failure, _loading is left true and only the error trigger fires, so the progress
            // visuals stay where this call put them.
            SetLoadingData(true, START_LOADING_ANIM, LoopScroll.content, false);
            var result = PersonalModelsLoader.GetModels();
            // The request object is yielded to the coroutine, and its Success, ErrorCode and
            // ErrorMessage are read after it resumes.
            yield return result;

            if (result.Success)
            {
                FillWithInventoryItems();
                // The cell count is updated to the refilled list before the cells are refilled.
                LoopScroll.totalCount = _tabRarityItems.Count;
                LoopScroll.RefillCellsFromEnd();
                SetLoadingData(false, FINISH_LOADING_ANIM, LoopScroll.viewport, true);
            }
            else
            {
                Debug.LogErrorFormat("Failed loaded models with error {0} - {1}", result.ErrorCode,
                                     result.ErrorMessage);
                LoadModelsAnimator.SetTrigger(ERROR_LOADING_ANIM);
            }

            // A success clears the failure flag, so scrolling can trigger loads again.
            _loadingFailed = !result.Success;
        }

        private void SetLoadingData(bool isLoading, string animName, Transform parent, bool force)
        {
            _loading = isLoading;
            LoadModelsAnimator.SetTrigger(animName);
            SetDummyParentsForUXCuteness(parent, force);
        }

        private void SetDummyParentsForUXCuteness(Transform parent, bool force)
        {
            // The dummy cell moves only when the last row is full or when forced: with 3 columns,
            // 6 items gives 6 % 3 == 0 and it moves, while 7 items leaves it in place.
            if (_tabRarityItems.Count % MAX_COLUMNS == 0 || force)
            {
                DummyItemForLoading.SetParent(parent);
            }

            // The animator is reparented in every case.
            LoadModelsAnimator.transform.SetParent(parent);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            InventoryFacade.RemoveOnPersonalItemsChangedListener(OrderAndCreateItemsViews);
        }
    }
}
