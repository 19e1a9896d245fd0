/*
 * Previews a story stage's model and its challenge stats. ShowModel finds the stage whose
 * blueprint id matches, then shows its cached stats, or a partial view plus a server request when
 * the cached stats are empty or too long. GetModelData records the island and display name and
 * loads the blueprint definition in a coroutine; the texts and the island gradient are filled only
 * after that load succeeds. The rebuild button closes the popup and replays the stage once it has
 * closed.
 */
using Game.Api;
using Game.Api.Accounts;
using Game.Facades;
using Game.Logic;
using Game.PlayerData;
using Game.UI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Game.UI
{
    public class StageModelPreviewPopup : ModelPreviewPopup
    {
        private MapFacade MapFacade { get { return AbstractFacade<MapFacade>.Instance; } }

        public const string POPUP_NAME = "StageModelPreviewPopup";

        public ChallengeDataViewController ChallengeDataViewController;

        public Button BtnRebuild;

        /// <summary>
        /// FillTexts looks up the entry for the current island here to choose the background
        /// gradient.
        /// </summary>
        public IslandVisualProperties[] PropertiesPerIsland;

        public Garvotor.UI.UIGradient bkgGradient;

        public TMPro.TMP_Text IslandNameTxt;

        /// <summary>
        /// Id of the stage on display, used to drop stats responses that arrive after another stage
        /// was shown.
        /// </summary>
        string _currentStageId;
        private string modelIslandName;

        protected override void OnPopupAwake()
        {
            base.OnPopupAwake();
            this.BtnRebuild.onClick.AddListener(OnRebuild);
        }

        protected override void ShowModel(GameData.BlueprintDefinition bpDef)
        {
            base.ShowModel(bpDef);
            Stage stage = GetStage(bpDef.Id);
            _currentStageId = stage.Id;
            if (HasValidStageStats(stage))
            {
                // Stats are shown without animation.
                this.ChallengeDataViewController.Init(stage.Stats, stage.Grade, anim: false);
            }
            else
            {
                this.ChallengeDataViewController.InitPartial(stage.Grade, anim: false);
                GetChallengeData(stage);
            }
        }

        private void GetChallengeData(Stage stage)
        {
            // The stage id is captured in the lambda so the success handler can compare it with
            // the stage now on display.
            Game.Utils.GameInstances.commandsManager.UpdateStageStats(stage.Id, (StageStats StageStats) => OnUpdateStageStatsSuccess(StageStats, stage.Id), OnUpdateStageStatsFail);
        }

        private void OnUpdateStageStatsFail(string error, string message)
        {
            // Only the loading indicator is hidden; the partial view with the grade stays.
            ChallengeDataViewController.HideLoading();
        }

        private void OnUpdateStageStatsSuccess(StageStats stats, string stageId)
        {
            // If another stage was shown while the request was pending, _currentStageId differs
            // and the late stats are ignored.
            if (_currentStageId == stageId)
            {
                ChallengeDataViewController.ShowStats(stats);
            }
        }

        protected override void FillTexts()
        {
            var replacements = new Dictionary<string, object>();
            // These keys fill the placeholders in the popup's template labels.
            replacements["name"] = displayName;
            replacements["island"] = modelIslandName;

            Garvotor.Localization.LocalizationHelper.RefreshTemplateLabels(gameObject, replacements);

            IslandVisualProperties currentIslandSettings = IslandVisualProperties.FindPropertyById(PropertiesPerIsland, modelIslandName);
            bkgGradient.enabled = false;
            bkgGradient.EffectGradient = currentIslandSettings.Gradient;
            bkgGradient.enabled = true;
        }

        protected override void GetModelData(string bpName)
        {
            // Cleared first so the previous island's name does not linger while the new stage is
            // looked up.
            modelIslandName = string.Empty;
            Stage stage = GetStage(bpName);
            Island island = stage.Island;
            modelIslandName = island.Id;
            displayName = stage.DisplayName;
            StartCoroutine(LoadBlueprint(Garvotor.Utils.MonoBehaviourSingleton<Blueprints.BlueprintsManager>.Instance.GetBlueprintDefinition(stage.BlueprintId, stage.BlueprintVersion)));
        }

        /// <summary>
        /// Searches every island's stages and returns the first one whose blueprint id matches, or
        /// null when none does.
        /// </summary>
        Stage GetStage(string bpName)
        {
            foreach (var island in MapFacade.GetIslands())
            {
                foreach (var stage in island.Stages)
                {
                    if (stage.BlueprintId == bpName) return stage;
                }
            }
            return null;
        }

        /// <summary>
        /// Stats count as valid only when not empty and under 10000 seconds. For example, 12000
        /// seconds shows the partial view and requests fresh stats.
        /// </summary>
        private bool HasValidStageStats(Stage stage)
        {
            var timeThreshold = 10000;
            return !stage.Stats.IsEmpty() && stage.Stats.Seconds < timeThreshold;
        }

        /// <summary>
        /// Polls once per frame; if the load fails, FillTexts never runs and the texts stay
        /// unfilled.
        /// </summary>
        private IEnumerator LoadBlueprint(Game.Utils.AsyncResult<GameData.BlueprintDefinition> loadBlueprintResult)
        {
            while (!loadBlueprintResult.IsDone)
                yield return null;

            if (loadBlueprintResult.Success)
                FillTexts();
        }

        private void OnRebuild()
        {
            // The callback is set before Close, so the replay starts after the popup has closed,
            // whatever the close result.
            SetPopupClosedCallback(ReplayStage);
            Close();
        }

        private void ReplayStage(Garvotor.UI.UIPopup popup, Garvotor.UI.UIPopupResult uiPopupResult)
        {
            var challengeNavigationService = new ChallengeNavigationService();
            // Uses the base popup's current blueprint id and returns to the island map after the
            // level.
            challengeNavigationService.ReplayStoryLevel(CurrentBlueprintId, gameState:GameState.IslandMap);
        }
    }
}
