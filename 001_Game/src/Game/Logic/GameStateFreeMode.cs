/*
 * Runs the free-build editor as a game state. It loads the "FreeMode" scene additively, builds the
 * level and a FreeVoxelConstructor on the first update, and then drives the constructor every
 * frame. Once the constructor reports it is ready, StartBuilding wires up the screen and palette,
 * plays an intro task, and loads the model to edit. Saving, editing and cancelling all end in
 * OnBackToMain, which sends a finish analytics event and returns to the state named in the
 * parameters. _currentModelBpDef is shared by validation, the save popup and the save and edit
 * success callbacks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Garvotor.Tasks;
using Garvotor.UI;
using Garvotor.Utils;
using Garvotor.Utils.Assets;
using Game.Blueprints;
using Game.Data.FreeMode;
using Game.Facades;
using Game.GameData;
using Game.GameData.BlueprintGenerator;
using Game.Logic.FreeMode;
using Game.Logic.FreeMode.FreeModeRules;
using Game.Logic.FreeMode.Menu;
using Game.Logic.Gameplay;
using Game.Logic.Gameplay.Constructor;
using Game.Metrics;
using Game.PlayerData;
using Game.UI;
using Game.UI.FreeMode;
using Game.Utils;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

namespace Game.Logic
{
    public class GameStateFreeMode : GameStateLogic, IGameStateParametrizable
    {
        /// <summary>
        /// End reasons passed to the finish analytics event. Saved is used for a new model, edited
        /// when a model was edited, and canceled when the player leaves without saving.
        /// </summary>
        private const string END_REASON_SAVED = "saved";
        private const string END_REASON_EDITED = "edited";
        private const string END_REASON_CANCELED = "canceled";

        public FreeVoxelConstructor Constructor { get; private set;}
        public CameraController Camera { get; set;}

        private GameObject LevelContainer { get; set;}

        /// <summary>
        /// Created in StartBuilding, so it is null until the constructor has started playing.
        /// </summary>
        private FreeModeCheatHelper _freeModeCheatHelper;
        
        private FreeColorMenu Menu { get; set;}

        /// <summary>
        /// Holds the last validated blueprint. ValidateAndCreateBlueprintIfSuccess sets it, the
        /// save and edit callbacks change its id, name and version, and SendFinishFreeModeEvent
        /// replaces it.
        /// </summary>
        private BlueprintDefinition _currentModelBpDef;
        public bool IsEditingModel;

        private EditionOptions BrushOptions { get; set;}
        private InventoryFacade InventoryFacade { get { return AbstractFacade<InventoryFacade>.Instance; } }
        private PlayerFacade PlayerFacade { get { return AbstractFacade<PlayerFacade>.Instance; } }

        private GameStateFreeModeParameters _gameStateParameters;
        private SaveModelPopup _saveModelPopup;

        public void SetGameStateParameters(IGameStateParameter parameter)
        {
            // Holds null if the parameter is not a GameStateFreeModeParameters; later steps read
            // it without a check.
            _gameStateParameters = parameter as GameStateFreeModeParameters;
        }

        protected override void OnEnterState()
        {
            SceneManager.LoadScene("FreeMode",LoadSceneMode.Additive);
        }

        protected override void OnUpdateState()
        {
            // Setup runs only on the first update after entering, once the additively loaded scene
            // has had a frame to come in.
            if (stateUpdatesCount == 1)
            {
                Debug.Log("FREE MODE State");

                Resources.UnloadUnusedAssets();
                
                InitializeEditor();
            }

            // Until the constructor is playing, each update checks ReadyToStartPlaying and hands
            // over to StartBuilding when it turns true.
            if (Constructor != null)
            {
                if (Constructor.IsPlaying)
                {
                    Constructor.UpdateGame();
                }
                else if (Constructor.ReadyToStartPlaying)
                {
                    UIManager.Instance.CloseAllPopups();
                    StartBuilding();
                }
            }
        }

        protected override void OnExitState()
        {
            _freeModeCheatHelper.Destroy();
            Object.Destroy(Constructor.gameObject);
            SceneManager.UnloadSceneAsync("FreeMode");
        }

        /// <summary>
        /// Runs when the constructor first reports it is ready. It sends the start event, creates
        /// the cheat helper, and shows the screen whose callbacks route back into this class.
        /// </summary>
        private void StartBuilding()
        {
            SendStartFreeModeEvent();
            Constructor.StartingGame();
            _freeModeCheatHelper = new FreeModeCheatHelper(Constructor);
            
            var parameters = new FreeModeScreenParameters(OnCancelAndExitGame, OnSetPreviewModelCorrect, OnBomb, 
                OnRotateYAxis);
            UIManager.Instance.ShowScreen("FreeModeScreen", parameters);
            var screen = UIManager.Instance.GetActiveScreen<FreeModeScreen>("FreeModeScreen");
            BrushOptions = screen.BrushesMenu;
            Menu = screen.ColorsMenu;

            // Find returns null when no rule is a ColorPaletteFreeModeRule, so SetupColorPalette
            // can receive null here.
            Menu.SetupColorPalette(_gameStateParameters.Rules.Find(rule => rule is ColorPaletteFreeModeRule) as ColorPaletteFreeModeRule);
            Menu.SelectFirstOrDefault();
            BrushOptions.SelectFirstOrDefault();

            // A null or empty EditableBlueprintId means a new model. Any other value means an
            // existing model is being edited.
            IsEditingModel = !string.IsNullOrEmpty(_gameStateParameters.EditableBlueprintId);
            
            ExecutePreGameTask();
        }

        private void ExecutePreGameTask()
        {
            var vfx = AssetsManager.LoadPrefab("Particles/FXEditorEnterPlatformExplosionFreeMode");
            TaskStatus taskStatus = TaskConfiguredManager.Instance.Execute("FreeModePreChallenge", new TaskParams<GameObject, Transform, GameObject>(vfx, LevelContainer.transform, LevelContainer));
            GameInstances.coroutineRunner.StartCoroutine(WaitPreEditionEnd(taskStatus));
        }

        /// <summary>
        /// Skips one frame, then polls once per frame until the intro task completes. Only after
        /// that does building start and the model to edit get loaded.
        /// </summary>
        private IEnumerator WaitPreEditionEnd(TaskStatus status)
        {
            yield return null;
            while (!status.Completed)
            {
                yield return null;
            }
            Debug.Log("PreEdition completed");
            Constructor.StartBuilding();
            LevelContainer.GetComponent<Animator>().applyRootMotion = true;
            GameInstances.coroutineRunner.StartCoroutine(LoadEditableModel(_gameStateParameters.EditableBlueprintId));
        }

        /// <summary>
        /// The loader result is yielded so the coroutine resumes when loading ends. On failure the
        /// constructor is left empty and only an error is logged.
        /// </summary>
        private IEnumerator LoadEditableModel(string blueprintId)
        {
            var modelLoad = _gameStateParameters.ModelLoader.Execute();
            yield return modelLoad;
            
            if (modelLoad.Success)
            {
                Constructor.LoadModel(modelLoad.Data);
            }
            else
            {
                Debug.LogErrorFormat("Couln't load blueprint id: [{0}]", blueprintId);
            }
        }

        private void InitializeEditor()
        {
            LevelContainer = Object.Instantiate(AssetsManager.LoadPrefab("Prefabs/Screens/Gameplay/EmptyLevel"));
            Constructor = LevelContainer.AddComponent<FreeVoxelConstructor>();
            Constructor.Initialize(LevelContainer);
        }

        /// <summary>
        /// Checks the model against the state's rules. On success it stores the generated
        /// definition, and when editing it keeps the existing blueprint id instead of the generated
        /// one. On failure it shows the error popup, sends a can't-save metric, and returns false.
        /// </summary>
        public bool ValidateAndCreateBlueprintIfSuccess()
        {
            GeneratedBlueprint blueprint = Constructor.ValidateModel(_gameStateParameters.Rules);
            if (blueprint.Success())
            {
                _currentModelBpDef = blueprint.BpDef;
                if (IsEditingModel)
                {
                    _currentModelBpDef.Id = _gameStateParameters.EditableBlueprintId;
                }
                return true;
            }
            
            ShowModelNotValidated(blueprint.ErrorId, blueprint.ErrorMsg);

            return false;
        }

        private void ShowModelNotValidated(string errorId, string errorMsg)
        {
            MessagePopup.ShowFixedText("ERROR",errorMsg);
            AnalyticsManager.Instance.SendEvent(MetricEvents.EVENT_FREEMODE_CANT_SAVE, MetricsDataGenerator.DataForCantSaveFreeMode(errorId));
        }

        /// <summary>
        /// Opens the save popup for the model validated last, so
        /// ValidateAndCreateBlueprintIfSuccess must have succeeded first. Cancel calls
        /// saveCanceled. Any other result leaves the state with the edited or saved reason.
        /// </summary>
        public void OnTrySaveModel(Action saveCanceled)
        {
            var parameters = new SaveModelPopupParameters
            {
                BpDef = _currentModelBpDef,
                isEditing = IsEditingModel,
                OnEditModel = OnEditModel,
                OnSaveModel = OnSaveModel,
                EditingModelName = IsEditingModel ? _gameStateParameters.EditableBlueprintDisplayName : string.Empty
            };

            _saveModelPopup = UIManager.Instance.ShowPopup("SaveModelPopup", parameters,(popup, res) =>
            {
                if (res == UIPopupResult.CANCEL)
                {
                    saveCanceled();
                }
                else
                {
                    // C# evaluates GetGameStateMainParameters before OnBackToMain runs, so the
                    // returned id and version are read before SendFinishFreeModeEvent replaces
                    // _currentModelBpDef.
                    OnBackToMain(GetGameStateMainParameters(parameters), IsEditingModel ? END_REASON_EDITED : END_REASON_SAVED);
                }
            }) as SaveModelPopup;
        }

        /// <summary>
        /// The first argument is passed as null. The result only carries the blueprint id and
        /// version taken from the popup's definition.
        /// </summary>
        private GameStateMainParameters GetGameStateMainParameters(SaveModelPopupParameters parameters)
        {
            return new GameStateMainParameters
            (
                null,
                new FreeModeResult(parameters.BpDef.Id, parameters.BpDef.Version)
            );
        }

        private void OnSaveModel(string displayName, bool shared)
        {
            _currentModelBpDef.DisplayName = displayName;
            // The id is cleared for a new save. OnSaveSuccess then sets it to the id that the save
            // command returns.
            _currentModelBpDef.Id = string.Empty;
            Constructor.FreeModeData.HasShared(shared);

            GameInstances.commandsManager.SaveNewUserModel(_currentModelBpDef, OnSaveSuccess);
        }

        /// <summary>
        /// Uses the new id for the inventory entry, the saved thumbnail and the stored blueprint,
        /// so it must be assigned before those calls.
        /// </summary>
        private void OnSaveSuccess(string modelId)
        {
            _currentModelBpDef.Id = modelId;

            InventoryFacade.AddItem(new PersonalInventoryItem(modelId, _currentModelBpDef.Version, _currentModelBpDef.DisplayName));
            _saveModelPopup.SaveModelTexture(modelId);

            BlueprintsManager.Instance.StoreBlueprint(_currentModelBpDef);
        }
        
        private void OnEditModel(bool shared)
        {
            _currentModelBpDef.DisplayName = _gameStateParameters.EditableBlueprintDisplayName;
            _currentModelBpDef.Id = _gameStateParameters.EditableBlueprintId;
            Constructor.FreeModeData.HasShared(shared);

            GameInstances.commandsManager.EditUserModel(_currentModelBpDef, null,OnEditSuccess);
        }
        
        private void OnEditSuccess(string modelVersion)
        {
            // The edit command reports the new version as a string. Convert.ToInt32 returns 0 for
            // null and throws for text that is not a number.
            _currentModelBpDef.Version = Convert.ToInt32(modelVersion);
            
            // Moves the edited model to the front of the inventory instead of adding a second
            // entry.
            InventoryFacade.MoveItemAsFirst(_currentModelBpDef.Id);
            _saveModelPopup.SaveModelTexture(_currentModelBpDef.Id);
            
            BlueprintsManager.Instance.StoreBlueprint(_currentModelBpDef);
        }

        private void OnSetPreviewModelCorrect()
        {
            AbstractFacade<FreeModeFacade>.Instance.Camera().CameraPositionReset(0.7f);
            Camera.PanController.AnimateBackToOrigin(2f);
        }

        private void OnBomb()
        {
            Constructor.OnBombPressed();
        }

        private void OnRotateYAxis()
        {
            Constructor.RotateModel();
        }

        private void OnCancelAndExitGame()
        {
            MonoBehaviourSingleton<CoroutineRunner>.Instance.StartCoroutine(MakeModelExplodeAndExitGame());
        }

        /// <summary>
        /// Input is turned off while leaving. Only a new model plays the cancel explosion and waits
        /// one second for it; an edited model skips it. Input is turned back on before returning
        /// with no parameters.
        /// </summary>
        private IEnumerator MakeModelExplodeAndExitGame()
        {
            TaskConfiguredManager.Instance.Execute("SetInputEnabled", new TaskParams<bool>(false));
            if (!IsEditingModel)
            {
                Constructor.CancelAndExitGame();
                yield return new WaitForSeconds(1f);
            }
            TaskConfiguredManager.Instance.Execute("SetInputEnabled", new TaskParams<bool>(true));
            OnBackToMain(null, END_REASON_CANCELED);
        }

        private void OnBackToMain(IGameStateParameter parameters, string endReason)
        {
            SendFinishFreeModeEvent(endReason);
            MonoBehaviourSingleton<GameLogic>.Instance.SwitchToStateWithLoader(_gameStateParameters.FromState, parameters);
        }
        
        public void IncrementFrontViewClicks()
        {
            Constructor.FreeModeData.IncrementFrontViewClicks();
        }

        /// <summary>
        /// Validates again so the event describes the current model. If validation fails, no finish
        /// event is sent. On success, _currentModelBpDef is overwritten and the difficulty is
        /// computed from its voxels and palette.
        /// </summary>
        private void SendFinishFreeModeEvent(string endReason)
        {
            GeneratedBlueprint blueprint = Constructor.ValidateModel(_gameStateParameters.Rules);
            if (!blueprint.Success())
            {
                return;
            }
            
            _currentModelBpDef = blueprint.BpDef;
            string difficulty = BlueprintDifficultyCalculator.GetDifficulty(_currentModelBpDef.VoxelsDef.ToList(), _currentModelBpDef.Palette);
            AnalyticsManager.Instance.SendEvent(MetricEvents.EVENT_FREEMODE_FINISH,
                MetricsDataGenerator.DataForFinishFreeMode(endReason, _currentModelBpDef, difficulty, Constructor.FreeModeData, Camera));
        }
        
        private void SendStartFreeModeEvent()
        {
            // The first-time flag is read before it is set, so the start event reports true only
            // on the player's first entry. After that the flag is set locally and the first access
            // is registered once.
            AnalyticsManager.Instance.SendEvent(MetricEvents.EVENT_FREEMODE_START, MetricsDataGenerator.DataForStartFreeMode(!PlayerFacade.GetStats().HasEverPlayedFreeMode, _gameStateParameters.OpenedFrom));
            if (!PlayerFacade.GetStats().HasEverPlayedFreeMode)
            {
                PlayerFacade.GetStats().HasEverPlayedFreeMode = true;
                GameInstances.commandsManager.RegisterFreeModeFirstAccess(null, null);
            }
        }
    }
}
