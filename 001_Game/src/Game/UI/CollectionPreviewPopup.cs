/*
 * Popup that shows one user collection. On init it marks the collection as seen and maps each
 * blueprint id to an inventory item. It then spawns one item view per entry, fills in the texts,
 * picks the hypercube or portrait state and sends a view analytics event. Closing always goes
 * through the "Exit" animation: its "OnAnimationFinished" event runs the pending close callback,
 * then closes either this popup or every popup. Navigation to previews and shiny building is
 * handed off to callbacks in CollectionPreviewPopupParameters.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Garvotor.UI;
using Garvotor.Utils;
using Game.Facades;
using Game.PlayerData;
using Game.Data.Player;
using UnityEngine.UI;
using Game.UI.Utils;
using Game.Utils;
using Game.Blueprints;
using Game.GameData;
using UnityEngine;
using TMPro;
using Game.Data.Player.Collections;
using Game.Metrics;

namespace Game.UI
{
    public class CollectionPreviewPopup : UIPopup, ILoopScrollContainer
    {
        public const string POPUP_NAME = "CollectionPreviewPopup";
        public RawImage Portrait;
        public RenderTexture Texture;
        /// <summary>
        /// Created only when the collection is claimed and the shiny blueprint loads; OnDestroy
        /// removes it.
        /// </summary>
        protected ModelPortraitManager Preview;
        public GameObject PrefabCollectionItem;
        public Transform ItemsGrid;
        public Animator PopupAnimator;
        public Button CloseBtn;
        public TextMeshProUGUI CollectionName;
        public TextMeshProUGUI CollectionDescription;
        public TextMeshProUGUI CollectionProgress;
        public TextMeshProUGUI CollectionTotal;
        public CollectionHypercubeShinyView HypercubeShinyAnimator;
        public Button HypercubeShinyButton;
        public Button ShinyPreviewButton;


        private List<InventoryItem> _collectionItems;
        private CollectionPreviewPopupParameters _collectionPopupParameters;
        private string _shinyBlueprintId;
        private int _shinyBlueprintVersion;
        private string _collectionId;
        private bool _collectionClaimed;
        private bool _collectionCompleted;

        /// <summary>
        /// Defaults to a no-op so OnAnimationFinished can call it without a null check.
        /// </summary>
        private Action _onClosePopUp = () => { };
        private bool _closeAllPopUps;
        
        protected override void OnPopupInit(UIPopupParameters parameters)
        {
            // The parameters must be CollectionPreviewPopupParameters, or the cast throws.
            _collectionPopupParameters = (CollectionPreviewPopupParameters) parameters;
            _collectionPopupParameters.UserCollection.MarkAsSeen();
            LoadCollectionItems();
            SetPopupTexts();
            SetPopupAnimations();
            SetupListeners();
            MonoBehaviourSingleton<AnalyticsManager>.Instance.SendEvent(MetricEvents.EVENT_NAV_VIEW_COLLECTION,
                MetricsDataGenerator.DataForCollectionView(_collectionPopupParameters.UserCollection.CollectionId));
        }

        private void LoadCollectionItems()
        {
            // Entries may be null; the item views and OnItemTap treat null as a blueprint that has
            // not been found.
            this._collectionItems = _collectionPopupParameters.UserCollection.BlueprintIds
                .Select(blueprintId => InventoryFacade.Instance.GetItemByBlueprintId(blueprintId)).ToList();
            this._shinyBlueprintId = _collectionPopupParameters.UserCollection.ShinyBlueprintId;
            this._collectionId = _collectionPopupParameters.UserCollection.CollectionId;
            this._collectionClaimed = _collectionPopupParameters.UserCollection.Claimed;
            this._collectionCompleted = _collectionPopupParameters.UserCollection.IsCompleted;

            InstantiateItems();
        }

        private void InstantiateItems()
        {
            foreach (var item in _collectionItems)
            {
                var itemGameObject = Instantiate(PrefabCollectionItem, ItemsGrid);
                var item3D = itemGameObject.GetComponent<CollectionModelItemView>();
                item3D.SetupItem(item, OnItemTap);
            }

            // This runs after all cells exist, so every ButtonId in the grid, including inactive
            // ones, gets its own instance-id string.
            UpdateItemsButtonId();
        }

        private void OnItemTap(InventoryItem selectedItem)
        {
            // The preview list skips missing entries, while the tapped item is passed on as the
            // starting model.
            var itemBlueprints = _collectionItems
                .Where(item => item != null)
                .Select(item => new PreviewItemData(item.BlueprintId, item.BlueprintVersion)).ToList();
            this._collectionPopupParameters.onPreviewInventoryModel(selectedItem.BlueprintId,
                selectedItem.BlueprintVersion,
                "InventoryModelPreviewPopup",
                itemBlueprints);
        }

        private void UpdateItemsButtonId()
        {
            var buttonsId = ItemsGrid.GetComponentsInChildren<ButtonId>(true);
            foreach (var buttonId in buttonsId)
            {
                buttonId.Id = buttonId.gameObject.GetInstanceID().ToString();
            }
        }

        private void SetPopupTexts()
        {
            var collection = this._collectionPopupParameters.UserCollection;
            this.CollectionName.text = collection.DisplayName;
            this.CollectionDescription.text = collection.Description;
            // The "00" format pads to two digits, so 7 found out of 12 shows "07" and "/12".
            this.CollectionProgress.text = collection.BlueprintsFound.ToString("00");
            this.CollectionTotal.text = $"/{collection.Blueprints.Count}";
        }

        private void SetPopupAnimations()
        {
            PopupAnimator.SetTrigger("Enter");
            // AnimateAndClosePopup only plays Exit, so this event handler is what actually closes
            // the popup.
            GetComponent<AnimationEventListener>().AddAction("OnAnimationFinished", OnAnimationFinished);
            
            // Claimed collections hide the hypercube and show the shiny model in the portrait.
            // Otherwise the portrait is hidden and the hypercube plays its complete or incomplete
            // animation.
            if (_collectionClaimed)
            {
                this.HypercubeShinyAnimator.Hide();
                StartCoroutine(ShowModel());
            }
            else
            {
                this.Portrait.gameObject.SetActive(false);
                this.HypercubeShinyAnimator.Animate(this._collectionPopupParameters.UserCollection.IsCompleted);
            }
        }

        /// <summary>
        /// The callback runs first, so onBuildShiny fires before CloseAllPopups.
        /// </summary>
        private void OnAnimationFinished()
        {
            _onClosePopUp();
            
            if (_closeAllPopUps)
            {
                MonoBehaviourSingleton<UIManager>.Instance.CloseAllPopups();
            }
            else
            {
                Close();
            }
        }

        private void SetupListeners()
        {
            this.CloseBtn.onClick.AddListener(() => AnimateAndClosePopup(closeAllPopUpsOnFinished: false));
            this.HypercubeShinyButton.onClick.AddListener(OnHypercubeShinyClicked);
            this.ShinyPreviewButton.onClick.AddListener(OnHypercubeShinyClicked);
        }

        private void BuildShiny()
        {
            Debug.Log("On build shiny");
            
            // This is deferred to the end of the exit animation, which then closes all popups
            // because closeAllPopUpsOnFinished is true.
            Action onSuccess = () =>
            {
                _collectionPopupParameters.onBuildShiny(_shinyBlueprintId, _collectionId);
            };
            
            AnimateAndClosePopup(closeAllPopUpsOnFinished: true, onClose: onSuccess);
        }

        private void AnimateAndClosePopup(bool closeAllPopUpsOnFinished = false, Action onClose = null)
        {
            // These values are only read later, by OnAnimationFinished.
            _closeAllPopUps = closeAllPopUpsOnFinished;
            _onClosePopUp = onClose ?? (() =>{});
            
            PopupAnimator.SetTrigger("Exit");
            // Clearing the close button's listeners stops further taps from triggering Exit again.
            CloseBtn.onClick.RemoveAllListeners();
        }

        /// <summary>
        /// Claimed opens the shiny preview, completed but unclaimed builds the shiny, and anything
        /// else shows the "shiny" tooltip.
        /// </summary>
        private void OnHypercubeShinyClicked()
        {
            if (_collectionClaimed)
            {
                this._collectionPopupParameters.onPreviewShinyModel(_shinyBlueprintId, _collectionId,
                    "ShinyModelPreviewPopup");
            }
            else if (_collectionCompleted)
            {
                BuildShiny();
            }
            else
            {
                var toolTipPosition = new Vector3(0, 624f, 0);
                InfoTooltip.Create(HypercubeShinyButton.transform, null, InfoTooltip.Views.TOP_LEFT,
                    "shiny", toolTipPosition);
            }
        }

        void OnDestroy()
        {
            if (Preview != null)
            {
                Preview.Remove();
            }
        }

        IEnumerator ShowModel()
        {
            var getBlueprint =
                MonoBehaviourSingleton<BlueprintsManager>.Instance.GetBlueprintDefinition(_shinyBlueprintId, 1);
            yield return getBlueprint;
            if (getBlueprint.Success)
            {
                ShowModel(getBlueprint.Data);
            }
            else
            {
                Debug.LogErrorFormat("Could not get blueprint {0}: {1} - {2}", _shinyBlueprintId,
                    getBlueprint.ErrorCode, getBlueprint.ErrorMessage);
            }
        }

        /// <summary>
        /// Virtual so subclasses can change how the model is displayed. The model is rendered
        /// through Texture into the Portrait image.
        /// </summary>
        protected virtual void ShowModel(BlueprintDefinition bpDef)
        {
            this.Preview = ModelPortraitManager.Create();
            Preview.BuildModel(bpDef, this.Portrait.gameObject.GetComponent<HitArea>());
            Preview.ShowFromCamera(this.Texture, this.Portrait);
        }

        public override void OnAndroidBackKey()
        {
            AnimateAndClosePopup();
        }

        /// <summary>
        /// Every cell uses the same type, "collection".
        /// </summary>
        public string GetTypeForItem(int itemIdx)
        {
            return "collection";
        }
    }
}
