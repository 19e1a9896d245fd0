/*
 * Previews one of the player's own models and offers sharing, editing in free mode, duplicating,
 * renaming, removing, placing and a friend challenge. It plugs into the base preview popup through
 * GetModelData, FillTexts and SetButtonsEnable, and calls the first two again after a rename to
 * refresh the shown name. Editing and duplicating both load the current list entry into the
 * free-mode editor; they differ only in whether the existing id and name are kept. Removal asks
 * for confirmation first. When the model sits on a spot, that spot is stopped before the model is
 * removed and the spot's controller is told.
 */
using Garvotor.Game.Social.Facebook;
using Garvotor.UI;
using Garvotor.Utils;
using Game.Api;
using Game.Blueprints;
using Game.Data.Player.Base;
using Game.Facades;
using Game.GameData;
using Game.Logic;
using Game.Logic.FreeMode;
using Game.Metrics;
using Game.PlayerData;
using Game.Social;
using Game.Utils;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Garvotor.Localization;

namespace Game.UI
{
    public class InventoryPersonalModelPreviewPopup : ModelPreviewPopup
    {
        public const string POPUP_NAME = "InventoryPersonalModelPreviewPopup";

        public Button BtnShare;
        public Button BtnEdit;
        public Button BtnRemove;
        public Button BtnRename;
        public Button BtnDuplicate;
        public Button BtnPlace;
        public Button BtnChallenge;

        /// <summary>
        /// Inventory quantity of the shown model, read by SetButtonsEnable.
        /// </summary>
        private int modelQty;
        private Action<string> _onPlace;

        protected override void OnPopupInit(UIPopupParameters parameters)
        {
            base.OnPopupInit(parameters);
            // Requires InventoryPersonalModelPreviewPopupParameters; any other parameter type
            // makes the cast throw.
            _onPlace = ((InventoryPersonalModelPreviewPopupParameters) parameters).OnPlace;
        }

        protected override void OnPopupAwake()
        {
            base.OnPopupAwake();
            
            BtnShare.onClick.AddListener(OnShareModel);
            BtnEdit.onClick.AddListener(OnEditModel);
            BtnRename.onClick.AddListener(OnRenameModel);
            BtnRemove.onClick.AddListener(OnRemoveModel);
            BtnDuplicate.onClick.AddListener(OnDuplicateModel);
            BtnPlace.onClick.AddListener(OnPlaceModel);
            BtnChallenge.onClick.AddListener(OnChallenge);

            // The challenge button is shown only when the "facebookLogin" feature is enabled.
            BtnChallenge.gameObject.SetActive(FeatureService.Instance.IsFeatureEnable("facebookLogin"));
        }

        private void OnChallenge()
        {
            // When logged in, opens the friend picker with the model's id, version and name.
            // Otherwise it logs in and passes this same method as the callback, so the check runs
            // again.
            if (FacebookService.IsLoggedIn())
            {
                var parameters = new FriendsPopupParameters
                {
                    OnComplete = SendChallenge,
                    BlueprintId = blueprintId,
                    BlueprintVersion = blueprintVersion,
                    DisplayName = displayName
                };
                MonoBehaviourSingleton<UIManager>.Instance.ShowPopup("SelectableFriendsPopup", parameters);
            }
            else
            {
                FacebookService.LogIn(OnChallenge);
            }
        }

        private void SendChallenge(List<SocialFriend> friends)
        {
            // Only logs the model name and the number of selected friends.
            Debug.LogFormat("Send blueprint {0}  to my {1}", displayName, friends.Count);
        }

        private void OnRenameModel()
        {
            RenameModelPopupParameters parameters = new RenameModelPopupParameters(blueprintId, displayName, blueprintVersion);
            // OnRenameCallback runs when the rename popup returns, whatever its result.
            MonoBehaviourSingleton<UIManager>.Instance.ShowPopup("RenameModelPopup", parameters, OnRenameCallback);
        }

        private void OnRenameCallback(UIPopup popup, UIPopupResult popupResult)
        {
            // Re-reads the inventory item so the new display name is shown.
            GetModelData(blueprintId);
            FillTexts();
        }

        protected override void FillTexts()
        {
            // Only the name placeholder is filled in this popup's labels.
            Dictionary<string, object> data = new Dictionary<string, object> {{"name", displayName}};
            LocalizationHelper.RefreshTemplateLabels(gameObject, data);
        }

        protected override void GetModelData(string blueprintName)
        {
            // Expects the id to be in the inventory, since the item is read without a null check.
            // The version is kept for the rename and challenge requests.
            var item = InventoryFacade.Instance.GetItemByModelId(blueprintName);

            this.blueprintId = blueprintName;
            displayName = item.DisplayName;
            blueprintVersion = item.BlueprintVersion;
            modelQty = item.Quantity;
        }

        protected override void SetButtonsEnable()
        {
            bool model_qty_greater_zero = modelQty > 0;
            // Unlike the inventory popup, the place button stays visible and only becomes
            // non-interactive at zero quantity.
            BtnPlace.interactable = model_qty_greater_zero;
        }

        private void OnShareModel()
        {
            preview.GenerateAndSharePersonalModelThumb();
        }

        private void OnEditModel()
        {
            // Edits the current list entry in place, keeping its definition id and name.
            FreeModeEditor(GetCurrentBlueprintDefinitionId(), displayName, ModelLoader());
        }

        /// <summary>
        /// The loader still carries the current entry's id and version; only the target id and name
        /// are blank.
        /// </summary>
        private void OnDuplicateModel()
        {
            FreeModeEditor(string.Empty, string.Empty, ModelLoader()); // 'id' must Empty for create a new model
        }
        
        private void OnRemoveModel()
        {
            ShowConfirmationPopup();
        }

        private void ShowConfirmationPopup()
        {
            // A quantity of zero is read as the model being placed on a spot, which picks the
            // REMOVE_B confirm label and the stop-spot path.
            var item = InventoryFacade.Instance.GetItemByBlueprintId(CurrentBlueprintId);

            bool personalModelIsPlaced = item.Quantity == 0;
            string confirmButtonKey = personalModelIsPlaced ? "REMOVE_B" : "REMOVE";

            ConfirmationPopup.ShowTextButtonsChanged("REMOVE",
                confirmButtonKey,
                "tid_delete_", string.Empty,
                (popup, popupResult) =>
                {
                    if (popupResult == UIPopupResult.OK)
                    {
                        if (personalModelIsPlaced)
                        {
                            // The placed model's spot is stopped first, and RemoveUserModel runs
                            // from a StopSpot callback with that spot, so removal waits for the
                            // stop.
                            var spot = BaseFacade.Instance.GetSpotWithBlueprint(CurrentBlueprintId);
                            GameInstances.commandsManager.StopSpot(spot.Id,
                                _ => { },
                                () => RemoveUserModel(spot));
                        }
                        else
                        {
                            RemoveUserModel(null);
                        }

                        // Closes as soon as OK is pressed; the stop and remove commands complete
                        // after the popup is gone.
                        Close();
                    }
                });
        }

        private void RemoveUserModel(Spot spot)
        {
            // Analytics and the spot update only happen when the remove command reports success; a
            // null spot skips the spot update.
            GameInstances.commandsManager.RemoveUserModel(CurrentBlueprintId, validation =>
            {
                if (validation.Success)
                {
                    SendRemoveEvent();
                    if (spot != null)
                    {
                        OnRemovedItem(spot);
                    }
                }
            });
        }

        private void SendRemoveEvent()
        {
            MonoBehaviourSingleton<AnalyticsManager>.Instance.SendEvent(MetricEvents.EVENT_INV_PERSONAL_MODEL_REMOVED,
                MetricsDataGenerator.DataForPersonalModelRemoved(CurrentBlueprintId));
        }

        private void OnRemovedItem(Spot spot)
        {
            // The spot controller is notified only while a base-building game state exists.
            if (MonoBehaviourSingleton<GameLogic>.Instance.GetGameStateBaseBuilding() != null)
            {
                BaseFacade.Instance.GetSpotController(spot.Id).OnRemovedItem();
            }
        }


        private void OnPlaceModel()
        {
            MonoBehaviourSingleton<AnalyticsManager>.Instance.SendEvent(MetricEvents.EVENT_INV_SELECT_MODEL, MetricsDataGenerator.DataForInventoriedItem(blueprintId));
            // Closes every active popup before passing the id to the place callback, then closes
            // this one.
            UIManager.Instance.GetActivePopups().ForEach(popup => popup.Close());
            _onPlace.Invoke(blueprintId);
            Close();
        }

        private FreeModeExistingModelLoader ModelLoader()
        {
            // Builds the loader from the list entry currently shown.
            int blueprintVersion = GetCurrentBlueprintVersion();
            string id = GetCurrentBlueprintDefinitionId();

            return new FreeModeExistingModelLoader(id, blueprintVersion);
        }

        private void FreeModeEditor(string id, string blueprintDisplayName, FreeModeExistingModelLoader modelLoader)
        {
            FreeModeService freeModeService = new FreeModeService();
            // Opens the editor in "edition" mode with Home as the state to return to, then closes
            // every popup.
            freeModeService.GoToFreeMode(id, blueprintDisplayName, "edition", GameState.Home, modelLoader);
            MonoBehaviourSingleton<UIManager>.Instance.CloseAllPopups();
        }
    }
}
