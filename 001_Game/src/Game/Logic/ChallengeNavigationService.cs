/*
 * Starts gameplay for challenges from several sources and opens model preview popups. The sources
 * are the next random challenge, a daily reward, a custom model, a shiny collection item, a story
 * stage and a sequence of blueprints. Each entry point wraps its source in a ChallengeDefinition
 * and fetches the blueprint, either through a coroutine on GameInstances.coroutineRunner or
 * through CommandsManager callbacks. It then builds GameStateGamePlayParameters and asks GameLogic
 * to switch to GameState.GamePlay. Every fetch failure ends in OnGetBlueprintFailed, which
 * re-enables input and shows an error popup whose close runs the caller's onFailed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Garvotor.Tasks;
using Garvotor.UI;
using Garvotor.Utils;
using Game.Api;
using Game.Blueprints;
using Game.Data.Challenge;
using Game.DailyReward.Domain;
using Game.Facades;
using Game.GameData;
using Game.Logic.Gameplay.GameModes;
using Game.Logic.Gameplay.GameModes.Definitions;
using Game.Logic.Gameplay.GameRules;
using Game.Map;
using Game.Metrics;
using Game.PlayerData;
using Game.UI;
using Game.Utils;
using UnityEngine;

namespace Game.Logic
{
    /// <summary>
    /// Keeps no per-call state besides the mechanic factory; collaborators are fetched from their
    /// singletons on each property access, so nothing is resolved until a method uses it.
    /// </summary>
    public class ChallengeNavigationService
    {
        /// <summary>
        /// Shared factory that supplies the default mechanic for most paths and a random pick from
        /// a stage's configured mechanics for story levels.
        /// </summary>
        private readonly GameplayMechanicFactory _gameModeFactory =
            new GameplayMechanicFactory();

        private IUIManager UIManager
        {
            get { return GameInstances.uiManager; }
        }

        private ICommandsManager CommandsManager
        {
            get { return GameInstances.commandsManager; }
        }

        private GameLogic GameLogic
        {
            get { return MonoBehaviourSingleton<GameLogic>.Instance; }
        }

        private PlayerFacade PlayerFacade
        {
            get { return AbstractFacade<PlayerFacade>.Instance; }
        }

        private WalletFacade WalletFacade
        {
            get { return AbstractFacade<WalletFacade>.Instance; }
        }

        private MapFacade MapFacade
        {
            get { return AbstractFacade<MapFacade>.Instance; }
        }

        /// <summary>
        /// When no random challenge is assigned this only logs, and onFailed is not called. With
        /// the cheat auto-complete flag on, the level is completed and consumed without loading
        /// anything.
        /// </summary>
        public void PlayRandomLevel(Action onFailed, GameState gameState)
        {
            if (PlayerFacade.RandomChallengeAvailable())
            {
                if (CheatTool.Instance.AutoComplete)
                {
                    CheatTool.Instance.CompleteRandomLevel();
                    PlayerFacade.RemoveNextRandomChallenge();
                    return;
                }

                // UpdateStats and the load both read GetRandomChallenge, so they must run before
                // RemoveNextRandomChallenge drops that challenge; the loading coroutine already
                // holds the definition by the time it is removed.
                UpdateStats();
                OnChallengeReceived(PlayerFacade.GetRandomChallenge(), _gameModeFactory.GetDefaultGameModeDefinition(), onFailed, gameState);
                PlayerFacade.RemoveNextRandomChallenge();
            }
            else
            {
                Debug.Log(@"There isn't a challenge already assigned. Waiting");
            }
        }

        /// <summary>
        /// Fetches the blueprint by id through CommandsManager and wraps it with the reward in a
        /// DailyRewardChallengeDefinition. It then loads it with the default mechanic, no mechanic
        /// list and GameState.Home as the state stored in the parameters; onFail is used only if
        /// the download inside LoadChallenge fails.
        /// </summary>
        public void PlayDailyRewardChallenge(string blueprintId, Action onFail, DailyReward.Domain.DailyReward dailyReward)
        {
            CommandsManager.GetBlueprint(blueprintId, blueprintDefinition =>
            {
                var dailyRewardChallengeDefinition = new DailyRewardChallengeDefinition(
                    blueprintDefinition.DisplayName,
                    blueprintDefinition.Id, 
                    blueprintDefinition.Version,
                    dailyReward
                    );

                GameInstances.coroutineRunner.StartCoroutine(LoadChallenge(dailyRewardChallengeDefinition, _gameModeFactory.GetDefaultGameModeDefinition(), null, onFail, GameState.Home));
            }, null);
        }

        /// <summary>
        /// Common launch step for every path that goes through LoadChallenge; gameModes stays null
        /// unless a caller passes a list.
        /// </summary>
        private void OnChallengeReceived(ChallengeDefinition challenge,  IGameplayMechanicDefinition selectedGameplayMechanic ,Action onFailed, GameState gameState, List<IGameplayMechanicDefinition> gameModes = null)
        {
            GameInstances.coroutineRunner.StartCoroutine(LoadChallenge(challenge,selectedGameplayMechanic, gameModes, onFailed, gameState));
        }

        /// <summary>
        /// Sends the first-hypercube analytics event only when the played-random count equals
        /// exactly 1. The event carries the highest island index reached, the blueprint id of the
        /// pending random challenge and the current soft currency.
        /// </summary>
        private void UpdateStats()
        {
            if (IsFirstTimePlayerPlayAChallenge())
            {
                var maxIslandIndex = MapFacade.GetMaxIslandReachedIndex();
                var levelActual = PlayerFacade.GetRandomChallenge().BlueprintId;
                var coins = WalletFacade.GetSoftCurrency();
                MonoBehaviourSingleton<AnalyticsManager>.Instance.SendEvent(MetricEvents.EVENT_FIRST_HYPERCUBE,
                    MetricsDataGenerator.DataForFirstHyperCube(maxIslandIndex, levelActual, coins));
            }
        }

        private bool IsFirstTimePlayerPlayAChallenge()
        {
            return PlayerFacade.GetStats().PlayedRandomCount == 1;
        }

        /// <summary>
        /// The blueprint is requested by the id and version stored in the challenge; yielding the
        /// request suspends the coroutine until it finishes, and Success then decides between
        /// starting gameplay and the error path.
        /// </summary>
        private IEnumerator LoadChallenge(ChallengeDefinition challenge, IGameplayMechanicDefinition selectedGameplayMechanic ,List<IGameplayMechanicDefinition> gameModes, Action onFailed, GameState gameState)
        {
            var getBlueprint = MonoBehaviourSingleton<BlueprintsManager>.Instance
                .GetBlueprintDefinition(challenge.BlueprintId, challenge.BlueprintVersion);
            yield return getBlueprint;

            if (getBlueprint.Success)
            {
                OnLevelReceived(challenge, getBlueprint.Data, selectedGameplayMechanic, gameModes, gameState);
            }
            else
            {
                Debug.LogErrorFormat("Could not get blueprint {0}: {1} - {2}", challenge.BlueprintId,
                    getBlueprint.ErrorCode, getBlueprint.ErrorMessage);
                OnGetBlueprintFailed(onFailed);
            }
        }

        private void OnLevelReceived(ChallengeDefinition challenge, BlueprintDefinition blueprint,
            IGameplayMechanicDefinition selectedGameplayMechanic, List<IGameplayMechanicDefinition> gameModes, GameState gameState)
        {
            // Uses SwitchToStateWithLoader, as the other single-level paths do; LoadMultiLevel
            // calls SwitchToState instead.
            var gameParams = new GameStateGamePlayParameters(gameState, challenge, blueprint, selectedGameplayMechanic, gameModes);
            GameLogic.SwitchToStateWithLoader(GameState.GamePlay, gameParams);
        }

        private void OnGetBlueprintFailed(Action onFailed)
        {
            // Re-enables input through the "SetInputEnabled" task before the popup appears. Every
            // failure in this class, from coroutine downloads to CommandsManager error callbacks,
            // ends here.
            TaskConfiguredManager.Instance.Execute("SetInputEnabled", new TaskParams<bool>(true));

            var body = "NO_INTERNET";
            // The popup and its result are ignored: closing it in any way runs onFailed when one
            // was given.
            MessagePopup.Show("ERROR", body, (popup, res) => { if (onFailed != null) onFailed(); });
        }

        /// <summary>
        /// Requests the custom challenge through CommandsManager with three callbacks. A failed
        /// validation and an error both show the error popup, while a received challenge is loaded
        /// with the default mechanic. The final false is the only difference from
        /// RebuildCustomLevel, which passes true.
        /// </summary>
        public void PlayCustomLevel(string modelId, Action onFailed = null, GameState gameState = GameState.IslandMap)
        {
            this.CommandsManager.GetCustomChallenge(modelId, delegate(Validation validation) { this.OnPlayCustomValidation(validation, onFailed); }, delegate(ChallengeDefinition challenge) { this.OnCustomLevelReceived(challenge, onFailed, gameState); }, delegate(string code, string message) { this.OnPlayCustomError(onFailed); }, false);
        }

        public void RebuildCustomLevel(string modelId, Action onFailed, GameState gameState)
        {
            this.CommandsManager.GetCustomChallenge(modelId, delegate(Validation validation) { this.OnPlayCustomValidation(validation, onFailed); }, delegate(ChallengeDefinition challenge) { this.OnCustomLevelReceived(challenge, onFailed, gameState); }, delegate(string code, string message) { this.OnPlayCustomError(onFailed); }, true);
        }

        /// <summary>
        /// A successful validation does nothing here; the challenge itself arrives through the
        /// separate success callback.
        /// </summary>
        private void OnPlayCustomValidation(Validation validation, Action onFailed)
        {
            if (!validation.Success)
            {
                this.OnGetBlueprintFailed(onFailed);
            }
        }

        private void OnCustomLevelReceived(ChallengeDefinition challenge, Action onFailed, GameState gameState)
        {
            OnChallengeReceived(challenge, _gameModeFactory.GetDefaultGameModeDefinition(),onFailed, gameState);
        }

        private void OnPlayCustomError(Action onFailed)
        {
            this.OnGetBlueprintFailed(onFailed);
        }

        /// <summary>
        /// The error callback drops its two arguments and shows the generic error popup.
        /// </summary>
        public void PlayShinyLevel(string blueprintId, string collectionId, Action onFailed, GameState gameState)
        {
            CommandsManager.GetBlueprint(blueprintId, bpDef => OnShinyBlueprintLoaded(bpDef, collectionId, onFailed, gameState),
                (a, b) => OnGetBlueprintFailed(onFailed));
        }

        private void OnShinyBlueprintLoaded(BlueprintDefinition blueprintDefinition, string collectionId,
            Action onFailed, GameState gameState)
        {
            // Shiny challenges carry the collection id and start with an empty rule array.
            ShinyChallengeDefinition shinyChallengeDefinition = new ShinyChallengeDefinition(
                blueprintDefinition.DisplayName,
                blueprintDefinition.Id,
                blueprintDefinition.DisplayDescription,
                blueprintDefinition.Version,
                collectionId,
                new IGameRule[0]);

            OnChallengeReceived(shinyChallengeDefinition, _gameModeFactory.GetDefaultGameModeDefinition(), onFailed, gameState);
        }

        /// <summary>
        /// Looks the stage up by blueprint id and loads it; unlike PlayStoryLevel, it neither stops
        /// BlueprintsManager coroutines nor downloads the thumbnail.
        /// </summary>
        public void ReplayStoryLevel(string blueprintId, Action onFailed = null, GameState gameState = GameState.Map)
        {
            GameInstances.coroutineRunner.StartCoroutine(LoadStage(MapFacade.GetStageByBlueprintId(blueprintId), onFailed, gameState));
        }

        public void PlayStoryLevel(Stage stage, Action onFailed, GameState gameState)
        {
            // Stops every coroutine running on the BlueprintsManager component before the stage
            // load and thumbnail download start. The two new coroutines then run side by side on
            // the shared runner.
            MonoBehaviourSingleton<BlueprintsManager>.Instance.StopAllCoroutines();
            GameInstances.coroutineRunner.StartCoroutine(LoadStage(stage, onFailed, gameState));
            GameInstances.coroutineRunner.StartCoroutine(DownloadBlueprintThumbnail(stage));
        }
        
        private IEnumerator LoadStage(Stage stage, Action onFailed, GameState gameState)
        {
            // The loader screen replaces the current screen before the download begins, so it
            // stays up for the whole wait.
            GameInstances.uiManager.ShowScreen("LoaderScreen", UIScreenShowMode.REPLACE);
            var getBlueprint = MonoBehaviourSingleton<BlueprintsManager>.Instance
                .GetBlueprintDefinition(stage.BlueprintId, stage.BlueprintVersion);
            yield return getBlueprint;

            if (getBlueprint.Success)
            {
                // The mechanic is chosen only once the blueprint has arrived, so a failed download
                // skips the selection.
                IGameplayMechanicDefinition selectedMechanic = SelectGameplayMechanicForStage(stage);
                OnStoryLevelReceived(getBlueprint.Data, gameState, new StageChallengeDefinition(stage), selectedMechanic);
            }
            else
            {
                Debug.LogErrorFormat("Could not get blueprint {0}: {1} - {2}", stage.BlueprintId,
                    getBlueprint.ErrorCode, getBlueprint.ErrorMessage);
                OnGetBlueprintFailed(onFailed);
            }
        }
        
        /// <summary>
        /// Runs independently of LoadStage: a failed thumbnail is only logged and never blocks or
        /// fails the stage load.
        /// </summary>
        private IEnumerator DownloadBlueprintThumbnail(Stage stage)
        {
            var getBlueprint = MonoBehaviourSingleton<BlueprintsManager>.Instance
                .GetBlueprintThumbnail(stage.BlueprintId, stage.BlueprintVersion, stage.thumbnailUrl);
            
            yield return getBlueprint;

            if (getBlueprint.Success)
                yield break;
            
            Debug.LogErrorFormat("Could not get blueprint {0}: {1} - {2}", stage.BlueprintId,
                getBlueprint.ErrorCode, getBlueprint.ErrorMessage);
        }

        private void OnStoryLevelReceived(BlueprintDefinition blueprint, GameState gameState, StageChallengeDefinition stageChallengeDefinition, IGameplayMechanicDefinition selectedMechanic)
        {
            // Story levels pass every registered mechanic definition, whereas the other paths pass
            // null or the caller's list.
            var registeredMechanics = GameInstances.GameplayMechanicsService.MechanicDefinitions;
            GameStateGamePlayParameters gamePlayParameters = new GameStateGamePlayParameters(gameState, stageChallengeDefinition, blueprint, selectedMechanic, registeredMechanics);
            GameLogic.SwitchToStateWithLoader(GameState.GamePlay, gamePlayParameters);
        }

        /// <summary>
        /// The order of precedence is the cheat choice, then a random pick from the stage's own
        /// mechanics when the feature is enabled and the stage has some, then the default. Example:
        /// in a release build with the feature off, a stage with configured mechanics still gets
        /// the default.
        /// </summary>
        private IGameplayMechanicDefinition SelectGameplayMechanicForStage(Stage stage)
        {
            if (IsCheatEnabledAndMechanicSelected())
            {
                return GameInstances.GameplayMechanicsService.FindMechanic(GetCheatMechanic());
            }
            else if (AbstractFacade<FeatureService>.Instance.AreGameplayMechanicsEnabled() && stage.HasConfiguredMechanics())
            {
                return _gameModeFactory.GetRandomGameModeDefinition(stage.Mechanics);
            }
            else
            {
                return _gameModeFactory.GetDefaultGameModeDefinition();
            }
        }

        private bool IsCheatEnabledAndMechanicSelected()
        {
            return GetCheatMechanic() != GameMechanics.Normal;
        }

        /// <summary>
        /// Outside debug builds this always returns Normal, so the cheat branch in
        /// SelectGameplayMechanicForStage can only apply in debug builds.
        /// </summary>
        private GameMechanics GetCheatMechanic()
        {
            return Debug.isDebugBuild ? CheatTool.Instance.GameMechanic : GameMechanics.Normal;
        }

        public void PlaySequenceLevels(List<string> blueprintsIds, List<List<IGameRule>> challengesRules, Action onFailed, GameState gameState)
        {
            GameInstances.coroutineRunner.StartCoroutine(LoadMultiLevel(blueprintsIds, challengesRules, onFailed, gameState));
        }

        /// <summary>
        /// Fetches all blueprints in one request, then builds the chain of sequence definitions
        /// from the last level to the first.
        /// </summary>
        private IEnumerator LoadMultiLevel(List<string> blueprintsIds, List<List<IGameRule>> challengesRules, Action onFailed, GameState gameState)
        {
            UIManager.ShowScreen("LoaderScreen", null, UIScreenShowMode.REPLACE);
            var getBlueprints = MonoBehaviourSingleton<BlueprintsManager>.Instance
                .GetBlueprints(blueprintsIds);
            yield return getBlueprints;

            if (getBlueprints.Success)
            {
                BlueprintDefinition blueprint = null;
                SequenceChallengeDefinition definition = null;
                // Walking from the last index down lets each new definition take the previous one
                // as its successor. For ids [A, B, C]: i=2 builds C with no successor, i=1 builds
                // B→C and i=0 builds A→B, leaving definition and blueprint on A. First throws if
                // the fetched set lacks an id, and challengesRules needs an entry for every index.
                for (int i = blueprintsIds.Count - 1; i >= 0; i--)
                {
                    var id = blueprintsIds[i];
                    blueprint = getBlueprints.Data.First(b => b.Id == id);
                    definition = new SequenceChallengeDefinition(i, id, blueprint.Version, blueprint.DisplayName,
                                                                 challengesRules[i], definition);
                }
                GameStateGamePlayParameters gamePlayParameters = new GameStateGamePlayParameters(gameState, definition, blueprint, _gameModeFactory.GetDefaultGameModeDefinition(), null);
                GameLogic.SwitchToState(GameState.GamePlay, gamePlayParameters);
            }
            else
            {
                Debug.LogErrorFormat("Could not get blueprints {0}: {1} - {2}", blueprintsIds, getBlueprints.ErrorCode,
                    getBlueprints.ErrorMessage);
                OnGetBlueprintFailed(onFailed);
            }
        }

        /// <summary>
        /// Shows the wait blocker before the download. It is hidden after the popup opens in
        /// ShowPreview, or before the error popup in LoadModelForPreview.
        /// </summary>
        public void PreviewModel(string blueprintId, int blueprintVersion, string previewPopup, List<PreviewItemData> blueprintsList,
            Action onFailed = null, Action<string> onPlace = null)
        {
            UIManager.ShowWaitBlocker();
            GameInstances.coroutineRunner.StartCoroutine(LoadModelForPreview(blueprintId,
                blueprintVersion,
                onFailed,
                (bpDef) => ShowPreview(bpDef, blueprintsList, previewPopup, onPlace)));
            
        }

        private void ShowPreview(BlueprintDefinition blueprintDefinition, List<PreviewItemData> blueprintsList,
            string previewPopup, Action<string> onPlace)
        {
            // The popup name picks the parameter type. The two inventory popups and the shiny
            // popup also receive onPlace, and any other name gets ModelPreviewPopupParameters
            // without it.
            if (previewPopup == "InventoryModelPreviewPopup")
            {
                var parameters = new InventoryModelPreviewPopupParameters()
                {
                    bpDef = blueprintDefinition,
                    blueprintsList = blueprintsList,
                    OnPlace = onPlace
                };
                UIManager.ShowPopup(previewPopup, parameters);
            }
            else if (previewPopup == "InventoryPersonalModelPreviewPopup")
            {
                var parameters = new InventoryPersonalModelPreviewPopupParameters()
                {
                    bpDef = blueprintDefinition,
                    blueprintsList = blueprintsList,
                    OnPlace = onPlace
                };
                UIManager.ShowPopup(previewPopup, parameters);
            }
            else if (previewPopup == "ShinyModelPreviewPopup")
            {
                var parameters = new ShinyModelPreviewPopupParameters()
                {
                    bpDef = blueprintDefinition,
                    blueprintsList = blueprintsList,
                    OnPlace = onPlace
                };
                UIManager.ShowPopup(previewPopup, parameters);
            }
            else
            {
                var parameters = new ModelPreviewPopupParameters()
                {
                    bpDef = blueprintDefinition,
                    blueprintsList = blueprintsList
                };
                UIManager.ShowPopup(previewPopup, parameters);
            }

            UIManager.HideWaitBlocker();
        }

        /// <summary>
        /// Preview fetch: success hands the definition to onSuccess, and failure hides the blocker
        /// before the error popup.
        /// </summary>
        private IEnumerator LoadModelForPreview(string blueprintId, int blueprintVersion, Action onFailed, Action<BlueprintDefinition> onSuccess)
        {
            var getBlueprint = MonoBehaviourSingleton<BlueprintsManager>.Instance
                .GetBlueprintDefinition(blueprintId, blueprintVersion);
            yield return getBlueprint;

            if (getBlueprint.Success)
            {
                onSuccess(getBlueprint.Data);
            }
            else
            {
                Debug.LogErrorFormat("Could not get blueprint {0}: {1} - {2}", blueprintId,
                    getBlueprint.ErrorCode, getBlueprint.ErrorMessage);
                UIManager.HideWaitBlocker();
                OnGetBlueprintFailed(onFailed);
            }
        }
    }
}
