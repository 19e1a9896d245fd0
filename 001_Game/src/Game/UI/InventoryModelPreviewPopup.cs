/*
 * Shows an inventory model in the shared preview popup and adds a place action, a rebuild action
 * and a non-interactive MainHUD copy. The base popup drives the display, and this class fills its
 * hooks. GetModelData reads quantity, description, rarity, sell value and owning collection from
 * the inventory. FillTexts pushes these into template labels, while SetButtonsEnable and
 * SetImagesData adjust the place button, rarity icon and collection panel. Placing closes every
 * active popup and then hands the model id to the OnPlace callback from the parameters; rebuilding
 * leaves for a custom level and closes all popups.
 */
using System;
using System.Collections.Generic;
using Garvotor.Localization;
using Garvotor.UI;
using Garvotor.Utils;
using Garvotor.Utils.Assets;
using UnityEngine;
using UnityEngine.UI;
using Game.Facades;
using Game.Utils;
using Game.Data.Player.Inventory;
using Game.Metrics;
using Game.PlayerData;
using Game.Logic;
using TMPro;

namespace Game.UI
{
    public class InventoryModelPreviewPopup : ModelPreviewPopup
    {
        public const string POPUP_NAME = "InventoryModelPreviewPopup";

        public GameObject ExceptionalImages;
        public Button BtnPlace;
        public Button BtnRebuild;
        public List<Sprite> RarityIcons;
        public Image RarityIcon;
        public TextMeshProUGUI ModelNameText;
        public GameObject CollectionInformationContainer;
        public Transform MainHUDContainer;

        /// <summary>
        /// Soft-currency amount the item would sell for, derived from its rarity in GetModelData.
        /// </summary>
        private int _modelCost;
        private int _modelQty;
        private string _collectionName;
        private string _modelDescription;
        /// <summary>
        /// Callback that receives the model id when the player chooses to place it; taken from the
        /// popup parameters.
        /// </summary>
        private Action<string> _onPlace;
        private MainHUD _mainHud;

        protected override void OnPopupInit(UIPopupParameters parameters)
        {
            base.OnPopupInit(parameters);
            // The cast throws if the popup was opened with any parameter type other than
            // InventoryModelPreviewPopupParameters.
            _onPlace = ((InventoryModelPreviewPopupParameters)parameters).OnPlace;
            
            MainHUDContainer.gameObject.SetActive(false);
        }

        protected override void OnPopupAwake()
        {
            base.OnPopupAwake();
            // This first pass only checks the feature; SetButtonsEnable later also hides the
            // button when the quantity is zero.
            BtnPlace.gameObject.SetActive(FeatureService.Instance.IsFreeSpotsEnabled());
            BtnRebuild.onClick.AddListener(OnRebuild);
            BtnPlace.onClick.AddListener(OnPlace);
            
            InstantiateMainHUD();
        }

        private void InstantiateMainHUD()
        {
            string mainHudPath = "Prefabs/Common/MainHUD";
            // Loads the MainHUD prefab under the container hidden in OnPopupInit, then defers its
            // refresh and blocks all its input so it is display only.
            _mainHud = Instantiate(AssetsManager.LoadPrefab(mainHudPath), MainHUDContainer).GetComponent<MainHUD>();
            _mainHud.DeferredRefresh = true;
            _mainHud.DisableAllInteraction();
        }

        protected override void FillTexts()
        {
            // Keys must match the placeholders in this popup's template labels; a null description
            // becomes an empty string.
            Dictionary<string, object> data = new Dictionary<string, object>
            {
                {"quantity", _modelQty},
                {"cost", _modelCost},
                {"rarity", modelRarity},
                {"name", displayName},
                {"collectionName", _collectionName},
                {"modelDescription", string.IsNullOrEmpty(_modelDescription) ? string.Empty : _modelDescription}
            };

            LocalizationHelper.RefreshTemplateLabels(gameObject, data);
        }

        protected override void SetButtonsEnable()
        {
            bool modelQtyGreaterThanZero = _modelQty > 0;

            BtnPlace.gameObject.SetActive(FeatureService.Instance.IsFreeSpotsEnabled() && modelQtyGreaterThanZero);
        }

        protected override void GetModelData(string blueprintName)
        {
            // The cast assumes the item found here is a HypercubeInventoryItem. blueprintId is set
            // before the null check, so with no item the buttons act on the new id while the text
            // fields keep the previous model's values.
            HypercubeInventoryItem item = (HypercubeInventoryItem)InventoryFacade.Instance.GetItemByModelId(blueprintName);

            this.blueprintId = blueprintName;
            if (item == null) return;
            _modelQty = item.Quantity;
            _modelDescription = item.DisplayDescription;
            displayName = item.DisplayName;
            modelRarity = item.Rarity.ToString();
            // Takes the soft-currency part of the sell reward for this rarity.
            _modelCost = Trades.RewardHelper.GetScAmount(InventoryFacade.Instance.GetItemSellReward(item.Rarity));

            var collection = PlayerFacade.Instance.GetCollections().GetOwnerCollectionOf(item.BlueprintId);
            // Empty when the item belongs to no collection, otherwise the upper-cased collection
            // name.
            _collectionName = collection == null ? string.Empty : collection.DisplayName.ToUpper();
        }

        protected override void SetImagesData(InventoryItem item)
        {
            if (item == null) return;
            // The exceptional decoration appears only for EXCEPTIONAL rarity with a quantity above
            // zero.
            ExceptionalImages.SetActive(item.Rarity == ModelRarity.EXCEPTIONAL && !IsItemEmpty(item));
            // The rarity's enum value indexes the sprite list, and a value past the end falls back
            // to the first sprite. For example, with 3 sprites a value of 5 shows RarityIcons[0].
            RarityIcon.sprite = (int) item.Rarity < RarityIcons.Count ? RarityIcons[(int) item.Rarity] : RarityIcons[0];
            CollectionInformationContainer.SetActive(PlayerFacade.Instance.GetPlayer().Collections.GetOwnerCollectionOf(item.BlueprintId) != null);
        }

        private void OnRebuild()
        {
            // Disabled so a second tap cannot start another rebuild; nothing in this class enables
            // it again.
            BtnRebuild.interactable = false;
            OnRebuildModel(blueprintId);
        }

        private void OnPlace()
        {
            OnPlaceItem(blueprintId);
        }
        
        private void OnRebuildModel(string modelId)
        {
            var navigationService = new ChallengeNavigationService();
            // Rebuilds the model as a custom level with Home as the state to return to, then
            // clears every popup.
            navigationService.RebuildCustomLevel(modelId, null, GameState.Home);
            MonoBehaviourSingleton<UIManager>.Instance.CloseAllPopups();
        }
        
        private bool IsItemEmpty(InventoryItem item)
        {
            return item.Quantity == 0;
        }
        
        private void OnPlaceItem(string modelId)
        {
            MonoBehaviourSingleton<AnalyticsManager>.Instance.SendEvent(MetricEvents.EVENT_INV_SELECT_MODEL, MetricsDataGenerator.DataForInventoriedItem(modelId));
            // Closes every active popup before the place callback runs with the model id, then
            // closes this popup as well.
            UIManager.Instance.GetActivePopups().ForEach(popup => popup.Close());
            _onPlace.Invoke(modelId);
            Close();
        }
    }
}
