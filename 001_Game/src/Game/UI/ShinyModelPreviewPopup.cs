/*
 * Previews a single shiny model with only a place action. Its name and description come from the
 * definition in the parameters, and its collection from the player's collections. Navigation
 * arrows are switched off by overriding the base list checks. A one-shot flag ignores further
 * place and continue presses after placing, which closes all active popups and hands the model id
 * to the OnPlace callback.
 */
using Garvotor.Localization;
using Garvotor.UI;
using Garvotor.Utils;
using Game.Facades;
using Game.GameData;
using Game.Logic;
using Game.Metrics;
using Game.PlayerData;
using Game.Utils;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

namespace Game.UI
{
    public class ShinyModelPreviewPopup : ModelPreviewPopup
    {
        public const string POPUP_NAME = "ShinyModelPreviewPopup";

        public Button BtnPlace;

        /// <summary>
        /// Cleared after placing; OnPlace and onContinue both return early while it is false.
        /// </summary>
        private bool _actionsEnabled;
        private string _collectionName;

        private string _collectionDesc;
        private BlueprintDefinition _bpDef;
        private Action<string> _onPlace;

        private InventoryItem _item;

        protected override void OnPopupInit(UIPopupParameters parameters)
        {
            // _bpDef and _item are set before base.OnPopupInit because that call shows the model,
            // and the hooks it runs read them.
            _bpDef = ((ShinyModelPreviewPopupParameters) parameters).bpDef;

            _onPlace = ((ShinyModelPreviewPopupParameters) parameters).OnPlace;

            _item = InventoryFacade.Instance.GetItemByModelId(_bpDef.Id);

            base.OnPopupInit(parameters);
            SetButtonsEnable();
        }

        protected override void OnPopupAwake()
        {
            base.OnPopupAwake();
            _actionsEnabled = true;
            BtnPlace.gameObject.SetActive(FeatureService.Instance.IsFreeSpotsEnabled());
            BtnPlace.onClick.AddListener(OnPlace);
        }

        protected override bool IsBlueprintListWithAtLeastTwoModels()
        {
            // Always false, so the base never wires the arrow listeners.
            return false;
        }

        /// <summary>
        /// Left empty so the arrows keep the visibility the prefab gives them.
        /// </summary>
        protected override void SetArrowsVisible(bool visible)
        {
        }

        protected override void FillTexts()
        {
            Dictionary<string, object> data = new Dictionary<string, object>
            {
                {"modelName", displayName},
                {"modelDesc", modelDesc},
                {"collectionName", _collectionName}
            };

            LocalizationHelper.RefreshTemplateLabels(gameObject, data);
        }

        protected override void SetButtonsEnable()
        {
            // Visible only with an inventory item, a quantity above zero and free spots enabled.
            BtnPlace.gameObject.SetActive(_item != null && _item.Quantity > 0 && FeatureService.Instance.IsFreeSpotsEnabled());
        }

        protected override void GetModelData(string blueprintName)
        {
            InventoryItem item = InventoryFacade.Instance.GetItemByModelId(blueprintName);

            blueprintId = blueprintName;
            if (item == null) return;
            // Name and description come from the definition in the parameters rather than from the
            // inventory item.
            displayName = _bpDef.DisplayName;
            modelDesc = _bpDef.DisplayDescription;
            var collection = PlayerFacade.Instance.GetPlayer().Collections.GetOwnerCollectionOf(item.BlueprintId);
            _collectionName = collection.DisplayName.ToUpper();
            _collectionDesc = collection.Description;
        }

        protected override void SetImagesData(InventoryItem item)
        {
        }

        private void OnPlace()
        {
            // After one place, a second tap finds the flag false and does nothing.
            if (!_actionsEnabled) return;
            OnPlaceItem(blueprintId);
            _actionsEnabled = false;
        }

        protected override void onContinue()
        {
            if (!_actionsEnabled) return;
            base.onContinue();
        }

        private void OnPlaceItem(string modelId)
        {
            MonoBehaviourSingleton<AnalyticsManager>.Instance.SendEvent(MetricEvents.EVENT_INV_SELECT_MODEL, MetricsDataGenerator.DataForInventoriedItem(modelId));
            // Closes every active popup before the place callback runs with the model id, then
            // closes this one.
            UIManager.Instance.GetActivePopups().ForEach(popup => popup.Close());
            _onPlace.Invoke(modelId);
            Close();
        }
    }
}
