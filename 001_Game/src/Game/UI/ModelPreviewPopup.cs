/*
 * Base popup that renders a 3D blueprint into a RawImage and lets the player step through a list
 * of blueprints with wrapping next and previous arrows. OnPopupInit takes the starting definition
 * and an optional list from ModelPreviewPopupParameters, finds the starting index and shows that
 * model. Later steps fetch each definition asynchronously from BlueprintsManager before showing
 * it. Every show recreates the portrait manager and calls the virtual hooks GetModelData,
 * FillTexts, SetButtonsEnable and SetImagesData in that order; subclasses override these to fill
 * their own fields and widgets. PreviewItemData and the parameter classes carry id and version
 * pairs and per-popup callbacks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Garvotor.UI;
using Garvotor.Utils;
using Game.Utils;
using Game.GameData;
using Game.Blueprints;
using Game.Data.Player;
using Game.Facades;
using Game.PlayerData;
using UnityEngine.UI;
using UnityEngine;

namespace Game.UI
{
    public class ModelPreviewPopup : UIPopup
    {
        public Button BtnBackToMain;
        public Button BtnNext;
        public Button BtnPrevious;
        public RawImage portrait;
        public RenderTexture texture;

        /// <summary>
        /// These protected fields are filled by subclass GetModelData overrides and read by their
        /// FillTexts and button logic.
        /// </summary>
        protected string modelDesc;
        protected string modelRarity;
        protected string displayName;
        protected string blueprintId;
        protected int blueprintVersion;
        /// <summary>
        /// Recreated for every shown model and removed when the popup closes.
        /// </summary>
        protected ModelPortraitManager preview;

        /// <summary>
        /// Position of the shown entry in blueprintsList, kept in range by OnNext and OnPrevious.
        /// </summary>
        private int currentIdx;
        /// <summary>
        /// Id of the entry at currentIdx, updated as soon as the index moves and before the
        /// definition is fetched.
        /// </summary>
        protected string CurrentBlueprintId;
        private List<PreviewItemData> blueprintsList;

        /// <summary>
        /// Shortcut to the inventory singleton, used to look up the item passed to SetImagesData.
        /// </summary>
        private InventoryFacade InventoryFacade => InventoryFacade.Instance;

        protected override void OnPopupAwake()
        {
            BtnBackToMain.onClick.AddListener(onContinue);
        }

        protected override void OnPopupInit(UIPopupParameters parameters)
        {
            var blueprint = ((ModelPreviewPopupParameters) parameters).bpDef;
            // With no list given, a one-entry list is built from the starting definition, so the
            // list is never null after this.
            blueprintsList = ((ModelPreviewPopupParameters) parameters).blueprintsList ?? new List<PreviewItemData> {new PreviewItemData(blueprint.Id, blueprint.Version)};
            // Falls back to index 0 if the starting id is not in the list.
            currentIdx = GetCurrentIndex(blueprintsList, blueprint.Id);
            CurrentBlueprintId = blueprintsList != null ? blueprintsList[currentIdx].BlueprintId : blueprint.Id;

            // Arrows are wired and shown only when there are two or more entries.
            InitializeButtonsIfNeeded(IsBlueprintListWithAtLeastTwoModels());
            ShowModel(blueprint);
        }

        protected virtual bool IsBlueprintListWithAtLeastTwoModels()
        {
            return blueprintsList != null && blueprintsList.Count > 1;
        }

        private void InitializeButtonsIfNeeded(bool useArrows)
        {
            if (useArrows)
            {
                BtnNext.onClick.AddListener(OnNext);
                BtnPrevious.onClick.AddListener(OnPrevious);
            }

            SetArrowsVisible(useArrows);
        }

        protected virtual void SetArrowsVisible(bool visible)
        {
            BtnNext.gameObject.SetActive(visible);
            BtnPrevious.gameObject.SetActive(visible);
        }

        private int GetCurrentIndex(List<PreviewItemData> blueprints, string currentId)
        {
            if (blueprints == null)
            {
                return 0;
            }

            // Linear search by id; with duplicate ids the first match wins.
            for (int i = 0; i < blueprints.Count; i++)
            {
                if (blueprints[i].BlueprintId == currentId)
                {
                    return i;
                }
            }

            return 0; // default is first position
        }

        /// <summary>
        /// Hooks with no behaviour here; subclasses override them to read data, fill labels, set
        /// buttons and set images.
        /// </summary>
        protected virtual void FillTexts()
        {
        }

        protected virtual void SetButtonsEnable()
        {
        }

        protected virtual void GetModelData(string blueprintName)
        {
            
        }

        protected virtual void SetImagesData(InventoryItem item)
        {
            
        }


        /// <summary>
        /// GetModelData must run first because FillTexts and SetButtonsEnable read the fields it
        /// sets. The camera output goes into texture and is displayed through portrait.
        /// </summary>
        protected virtual void ShowModel(BlueprintDefinition bpDef)
        {
            CreateModelPortraitManager();
            preview.BuildModel(bpDef);

            GetModelData(bpDef.Id);
            FillTexts();
            SetButtonsEnable();
            SetImagesData(InventoryFacade.GetItemByModelId(bpDef.Id));
            preview.ShowFromCamera(texture, portrait);            
        }

        private void CreateModelPortraitManager()
        {
            // Force a refresh: just destroy the old one and instantiate a new one to avoid issues with canvas
            if (preview != null)
            {
                Destroy(preview.gameObject);
            }

            preview = ModelPortraitManager.Create();
        }

        protected void RefreshCurrentModel()
        {
            // Fetches the current entry's definition again and shows it.
            StartCoroutine(ShowModel(blueprintsList[currentIdx]));
        }

        private void OnNext()
        {
            // Wraps forward: with 3 entries, index 2 goes back to 0.
            if (currentIdx < (blueprintsList.Count - 1))
            {
                currentIdx++;
            }
            else
            {
                currentIdx = 0;
            }

            CurrentBlueprintId = blueprintsList[currentIdx].BlueprintId;
            StartCoroutine(ShowModel(blueprintsList[currentIdx]));
        }

        private void OnPrevious()
        {
            // Wraps backward: with 3 entries, index 0 goes to 2.
            if (currentIdx > 0)
            {
                currentIdx--;
            }
            else
            {
                currentIdx = blueprintsList.Count - 1;
            }

            CurrentBlueprintId = blueprintsList[currentIdx].BlueprintId;
            StartCoroutine(ShowModel(blueprintsList[currentIdx]));
        }

        private IEnumerator ShowModel(PreviewItemData previewItemData)
        {
            // The request is yielded as a coroutine step, so the previous model stays on screen
            // until the definition arrives. On failure only an error is logged and the display is
            // left as it was.
            var getBlueprint = MonoBehaviourSingleton<BlueprintsManager>.Instance.GetBlueprintDefinition(previewItemData.BlueprintId,
                previewItemData.BlueprintVersion);
            yield return getBlueprint;

            if (getBlueprint.Success)
            {
                ShowModel(getBlueprint.Data);
            }
            else
            {
                UnityEngine.Debug.LogErrorFormat("Could not get blueprint {0}: {1} - {2}", previewItemData.BlueprintId, getBlueprint.ErrorCode, getBlueprint.ErrorMessage);
            }
        }

        protected string GetCurrentBlueprintDefinitionId()
        {
            return blueprintsList[currentIdx].BlueprintId;
        }

        protected int GetCurrentBlueprintVersion()
        {
            return blueprintsList[currentIdx].BlueprintVersion;
        }

        protected void RefreshBlueprintsIds()
        {
            // Drops entries hidden by IsItemInvisible, then advances with OnNext. For example,
            // with 3 entries at index 2 and one removed, index 2 is past the last of 2, so OnNext
            // wraps to 0. An empty list closes the popup instead.
            blueprintsList.RemoveAll(IsItemInvisible);

            SetArrowsVisible(IsBlueprintListWithAtLeastTwoModels());

            if (!IsBlueprintListEmpty())
            {
                OnNext();
            }
            else
            {
                Close();
            }
        }

        private bool IsBlueprintListEmpty()
        {
            return blueprintsList.Count == 0;
        }

        private static bool IsItemInvisible(PreviewItemData item)
        {
            // An entry counts as invisible only when the hide-empty-models feature is on and its
            // inventory quantity is zero.
            return FeatureService.Instance.IsHideEmptyModelsEnabled() && InventoryFacade.Instance.GetItemByBlueprintId(item.BlueprintId).Quantity == 0;
        }

        protected virtual void onContinue()
        {
            Close();
        }

        /// <summary>
        /// The Android back key acts like the back button, so subclass guards in onContinue apply
        /// to it too.
        /// </summary>
        public override void OnAndroidBackKey()
        {
            onContinue();
        }

        protected override void OnClosing()
        {
            // Removes the portrait manager before the base close logic runs.
            if (preview != null)
            {
                preview.Remove();
            }

            base.OnClosing();
        }
    }

    /// <summary>
    /// Id and version pair naming one blueprint in the preview list; its setters are private, so
    /// only the constructor sets them.
    /// </summary>
    public class PreviewItemData
    {
        public PreviewItemData(string blueprintId, int blueprintVersion)
        {
            BlueprintVersion = blueprintVersion;
            BlueprintId = blueprintId;
        }

        public string BlueprintId { get; private set; }

        public int BlueprintVersion { get; private set; }
    }

    public class ModelPreviewPopupParameters : UIPopupParameters
    {
        /// <summary>
        /// The starting definition; blueprintsList may be left null to preview a single model.
        /// </summary>
        public BlueprintDefinition bpDef;
        public List<PreviewItemData> blueprintsList;
    }

    /// <summary>
    /// Each popup casts its parameters to its own subclass, so callers must pass the matching type
    /// to supply OnPlace.
    /// </summary>
    public class InventoryModelPreviewPopupParameters : ModelPreviewPopupParameters
    {
        public Action<string> OnPlace;
    }

    public class InventoryPersonalModelPreviewPopupParameters : ModelPreviewPopupParameters
    {
        public Action<string> OnPlace;
    }

    public class ShinyModelPreviewPopupParameters : ModelPreviewPopupParameters
    {
        public Action<string> OnPlace;
    }
}
