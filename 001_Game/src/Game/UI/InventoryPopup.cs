/*
 * The inventory popup. On init it reads the selection state, resets the unseen-items count,
 * subscribes to hypercube inventory changes, hands the preview, place and shiny callbacks to the
 * tab container and shows the tabs for that state. Previewing goes through
 * ChallengeNavigationService. Placing either hands the blueprint to the current base-building
 * state or switches to base building and closes the popup. Closing, from the close button or the
 * Android back key, closes the open tab, recalculates unseen items, refreshes the base building
 * screen's inventory notification if that screen is active and ends the popup with CANCEL.
 */
using System.Collections.Generic;
using Garvotor.UI;
using Garvotor.Utils;
using Game.Data;
using Game.Data.Player.Inventory;
using Game.Facades;
using Game.Logic;
using Game.Logic.FreeMode;
using Game.Metrics;
using Game.PlayerData;
using UnityEngine;
using UnityEngine.UI;

namespace Game.UI
{
    public class InventoryPopup : UIPopup
    {
        public const string POPUP_NAME = "InventoryPopup";
        public InventoryTabModesContainer TabModesContainer;
        public Button CloseInventory;
        private InventorySelectionState _inventorySelectionState;

        private InventoryFacade InventoryFacade => AbstractFacade<InventoryFacade>.Instance;

        protected override void OnPopupInit(UIPopupParameters parameters)
        {
            base.OnPopupInit(parameters);
            CloseInventory.onClick.AddListener(ClosePopup);
            // Null or any other parameter type falls back to NONE.
            var param = parameters as InventoryPopUpParamenters ??
                        new InventoryPopUpParamenters(InventorySelectionState.NONE);
            _inventorySelectionState = param.InventorySelectionState;
            ShowInventory();
        }

        private void ShowInventory()
        {
            InstantiateAllTabs();
            RefreshViewState();
        }

        private void InstantiateAllTabs()
        {
            // The unseen count is zeroed while the inventory is open; ClosePopup recalculates it.
            InventoryFacade.SetUnseenItems(0);
            InventoryFacade.AddOnHypercubeItemsChangedListener(OnUserInventoryChanged);
            // The same OnItemSelectedForPlace is used both by the tabs and by the preview popups
            // opened below.
            TabModesContainer.Initialize(new InventoryModelActions(OnPreviewModel, OnItemSelectedForPlace),
                                   new InventoryShinyModelActions(OnPreviewShinyModel, OnBuildShiny));
            TabModesContainer.ShowInventoryByState(_inventorySelectionState);
            CreateBlockerCollider();
        }

        private void OnPreviewModel(string blueprintId, int blueprintVersion, string popupName,
                                    List<PreviewItemData> blueprintsList)
        {
            var navigationService = new ChallengeNavigationService();
            navigationService.PreviewModel(blueprintId, blueprintVersion, popupName, blueprintsList, 
                                           null, OnItemSelectedForPlace);
        }

        private void OnPreviewShinyModel(string blueprintId, string collectionId, string popupName)
        {
            var navigationService = new ChallengeNavigationService();
            // Shiny previews always use blueprint version 1 and pass no browsable list;
            // collectionId is not forwarded.
            navigationService.PreviewModel(blueprintId, 1, popupName, null, null, OnItemSelectedForPlace);
        }

        private void OnItemSelectedForPlace(string blueprintId)
        {
            var gameStateBaseBuilding = MonoBehaviourSingleton<GameLogic>.Instance.GetGameStateBaseBuilding();
            // A non-null base-building state means the item can be placed in the current state
            // without switching.
            if (gameStateBaseBuilding != null)
            {
                gameStateBaseBuilding.OnItemSelectedForPlace(blueprintId);
            }
            else
            {
                // The state switch is requested before the popup closes.
                GoToBaseBuilding(blueprintId);
                ClosePopup();
            }
        }

        private void OnBuildShiny(string blueprintId, string collectionId)
        {
            var navigationService = new ChallengeNavigationService();
            navigationService.PlayShinyLevel(blueprintId, collectionId, null, GameState.Home);
        }

        private void CreateBlockerCollider()
        {
            // The collider matches the popup rect at init time; later changes to the rect do not
            // resize it.
            var rectTransform = gameObject.GetComponent<RectTransform>();
            var colliderSize = new Vector2(rectTransform.rect.width, rectTransform.rect.height);
            var boxCollider = gameObject.AddComponent<BoxCollider2D>();
            boxCollider.size = colliderSize;
        }

        private void RefreshViewState()
        {
            TabModesContainer.RefreshViewState();
        }

        private void GoToBaseBuilding(string blueprintId)
        {
            MonoBehaviourSingleton<GameLogic>.Instance.SwitchToStateWithLoader(GameState.BaseBuilding,
                                                                               new GameStateMainParameters(null,
                                                                                                           null,
                                                                                                           blueprintId));
        }

        private void OnUserInventoryChanged()
        {
            RefreshViewState();
        }

        private void ClosePopup()
        {
            // The tab is closed first so its rarity is marked seen before CalculateUnseenItems
            // runs.
            TabModesContainer.Close();
            InventoryFacade.CalculateUnseenItems();
            var screen = MonoBehaviourSingleton<UIManager>.Instance.GetActiveScreen<BaseBuildingScreen>("BaseBuildingScreen");
            if (screen != null)
            {
                screen.RefreshMapInventoryNotification();
            }

            // Calls the base class overload that takes a result.
            ClosePopup(UIPopupResult.CANCEL);
        }

        private void OnDestroy()
        {
            InventoryFacade.RemoveOnHypercubeItemsChangedListener(OnUserInventoryChanged);
        }

        public InventoryTabModesContainer.TabMode GetActiveTabMode()
        {
            return TabModesContainer.ActualTabMode;
        }

        public override void OnAndroidBackKey()
        {
            ClosePopup();
        }
    }
}
