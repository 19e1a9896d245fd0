/*
 * Runs a building challenge as a game state. The first update creates the level, picks a normal or
 * rush constructor, attaches the game mode, and hands the camera the level transform. When the
 * voxel model is created, StartGame shows the gameplay screen, fills the palette, and plays one of
 * three intro tasks chosen by the challenge type. After the intro, it either asks the player to
 * pick a game mode or starts building. The constructor's finish callbacks decide the next state: a
 * new gameplay round, the base-building state, or the state the player came from.
 */
using System.Collections;
using System.Collections.Generic;
using Garvotor.Tasks;
using Garvotor.UI;
using Garvotor.Utils;
using Garvotor.Utils.Assets;
using Game.Data.Challenge;
using Game.Facades;
using Game.GameData;
using Game.Logic.Gameplay;
using Game.Logic.Gameplay.Constructor;
using Game.Logic.Gameplay.GameModes;
using Game.Logic.Gameplay.GameModes.Definitions;
using Game.Logic.Gameplay.Menu;
using Game.Metrics;
using Game.PowerUp.Domain;
using Game.UI;
using Game.UI.Popups.Gameplay;
using Game.Utils;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Game.Logic
{
    public class GameStateGamePlay : GameStateLogic, IGameStateParametrizable
    {
        private GameStateGamePlayParameters _gameStateParameters;
        private GameplayScreen _gamePlayScreen;
        private List<IGameplayMechanicDefinition> _gameMechanicsDefinitions;
        private IGameplayMechanicDefinition SelectedGameplayMechanic;
        private ChallengeDefinition _challengeDefinition;
        public VoxelColorsMenu Menu { get; private set;}

        public GameVoxelConstructor Constructor { get;  private set;}
        public ConstructorHelper ConstructorCheats { get; private set;}

        /// <summary>
        /// Reads from the gameplay screen, so it is only valid after StartGame has shown it.
        /// </summary>
        public Transform RushModeContainer { get { return _gamePlayScreen.RushModeContainer; } }

        /// <summary>
        /// Assigned from outside. InitCamera uses it on the first update, so it must be set by
        /// then.
        /// </summary>
        public GameCameraController Camera { get; set;}

        private GameObject LevelContainer { get; set;}
        private InventoryFacade InventoryFacade { get { return AbstractFacade<InventoryFacade>.Instance; } }
        private IslandProvider _islandProvider;

        public void SetGameStateParameters(IGameStateParameter parameter)
        {
            _gameStateParameters = parameter as GameStateGamePlayParameters;
        }
        
        protected override void OnEnterState()
        {
            SceneManager.LoadScene("Gameplay",LoadSceneMode.Additive);
        }

        /// <summary>
        /// The order matters. Setup registers the finish and base-building callbacks before
        /// Initialize, and InitializeVoxelModel will call back into StartGame once the model is
        /// created. The game mode controller is attached after the constructor exists, because the
        /// factory needs it.
        /// </summary>
        private void InitConstructor(GameStateGamePlayParameters parameter)
        {
            ChallengeDefinition challengeDefinition = parameter.ChallengeDefinition;
            
            BlueprintDefinition bpDef = parameter.BlueprintDefinition;
            
            SelectedGameplayMechanic = parameter.SelectedGameplayMechanicDefinition;
            
            Debug.LogFormat("Gameplay SetLevelData - blueprint: {0}",bpDef.Id);
            
            LevelContainer = Object.Instantiate(AssetsManager.LoadPrefab("Prefabs/Screens/Gameplay/EmptyLevel"));
            Constructor = GetVoxelConstructor(challengeDefinition);
            Constructor.Setup(bpDef, challengeDefinition, OnFinishGame, GoToBaseBuilding);
            Constructor.Initialize(LevelContainer);
            Constructor.InitializeVoxelModel(OnModelVoxelCreated);
            ConstructorCheats = new ConstructorHelper(Constructor, challengeDefinition);

            _gameMechanicsDefinitions = parameter.GameModeDefinitons;

            GameModeControllerBase gameModeController = CreateGameModeController(SelectedGameplayMechanic);
            Constructor.SetGameMode(gameModeController);
            
            _challengeDefinition = challengeDefinition;
            _islandProvider = new IslandProvider();
            
            AnalyticsManager.Instance.SendEvent(MetricEvents.EVENT_GP_START_BUILD, MetricsDataGenerator.DataForStartBuild(challengeDefinition));
        }

        private void InitCamera()
        {
            Camera.HorizontalRotationTransform = LevelContainer.transform;
        }

        private GameVoxelConstructor GetVoxelConstructor(ChallengeDefinition challengeDefinition)
        {
            if (UseRushMode(challengeDefinition))
            {
                return LevelContainer.AddComponent<RushGameVoxelConstructor>();
            }
            return LevelContainer.AddComponent<GameVoxelConstructor>();
        }

        /// <summary>
        /// Rush mode needs the feature to be on, a challenge that is neither a tutorial nor a
        /// sequence, and a player level of at least 2. For example, a level 1 player on a regular
        /// challenge gets the normal constructor.
        /// </summary>
        private bool UseRushMode(ChallengeDefinition challengeDefinition)
        {
            if (!AbstractFacade<FeatureService>.Instance.IsRushModeEnabled())
            {
                return false;
            }
            
            return (!(challengeDefinition is TutorialChallengeDefinition)) && 
                   (!(challengeDefinition is SequenceChallengeDefinition)) &&
                   (!(AbstractFacade<PlayerFacade>.Instance.GetUserLevel() < 2));
        }

        private GameModeControllerBase CreateGameModeController(IGameplayMechanicDefinition gameplayMechanicDefinition)
        {
            GameplayMechanicFactory factory = new GameplayMechanicFactory();
            GameModeControllerBase gameModeController = factory.CreateGameModeController(gameplayMechanicDefinition, Constructor);
            return gameModeController;
        }

        protected override void OnUpdateState()
        {
            // Setup runs once, on the first update, after the additive scene load has had a frame.
            if (stateUpdatesCount == 1)
            {
                Debug.Log("GAMEPLAY State");
                InitConstructor(_gameStateParameters);
                InitCamera();
            }
            
            if (Constructor != null && Constructor.IsPlaying)
            {
                Constructor.UpdateGame();
            }
        }

        private void OnModelVoxelCreated()
        {
            StartGame();
        }

        /// <summary>
        /// The session flag is cleared on every exit path. If the next parameters are gameplay
        /// parameters, the state reloads itself directly without the loader. Otherwise it returns
        /// to the state it came from, with the loader.
        /// </summary>
        private void OnFinishGame(IGameStateParameter parameters)
        {
            SessionFlags.SetFlag("UnlockedPowerUpShown", false);

            if (parameters is GameStateGamePlayParameters)
            {
                MonoBehaviourSingleton<GameLogic>.Instance.SwitchToState(GameState.GamePlay, parameters);
            }
            else
            {
                MonoBehaviourSingleton<GameLogic>.Instance.SwitchToStateWithLoader(_gameStateParameters.FromState, parameters);
            }
        }

        private void GoToBaseBuilding(IGameStateParameter parameters)
        {
            SessionFlags.SetFlag("UnlockedPowerUpShown", false);
            MonoBehaviourSingleton<GameLogic>.Instance.SwitchToStateWithLoader(GameState.BaseBuilding, parameters);
        }

        /// <summary>
        /// Runs when the voxel model has been created. The screen must exist before
        /// PreChallengeStarting and the palette setup, because both use it. The intro task is then
        /// chosen: RANDOM uses the hypercube intro, STORY, SHINY and TUTORIAL use the story intro,
        /// and every other mode uses the default one.
        /// </summary>
        private void StartGame()
        {
            var parameters = new GamePlayScreenParameters
            (
                Constructor.RulesManager,
                Constructor.OnBackToMain,
                Constructor.OnBombPressed,
                OnResetCameraPosition,
                Constructor.StopGame,
                Constructor.ResumeGame,
                _challengeDefinition.ModelType,
                Constructor.GameStateData
            );
            
            Debug.Log("Gameplay show screen 1");

            UIManager.Instance.ShowScreen("GameplayScreen", parameters);

            Debug.Log("Gameplay show screen 2");

            _gamePlayScreen = UIManager.Instance.GetActiveScreen<GameplayScreen>("GameplayScreen");
            
            Constructor.PreChallengeStarting(_gamePlayScreen);

            Menu = _gamePlayScreen.VoxelColorsMenu;
            Menu.SetupColorPalette(_gameStateParameters.BlueprintDefinition, Constructor.GetPaletteOrder(), Constructor.AutoColor);
            Menu.StartGame();

            Constructor.SetColorsMenuInitialStock();
            
            if (IsRandomChallenge(_challengeDefinition))
            {
                ExecuteHypercubeTask();
            }
            else
            {
                if (IsStoryChallenge(_challengeDefinition))
                {
                    ExecuteStoryTask();
                }
                else
                {
                    ExecuteDefaultTask();
                }
            }
            
            InitializePowerUps();
        }

        /// <summary>
        /// Maps each power-up type to its action. Win resets the camera and completes the model.
        /// Colorless starts colorless mode for that power-up's cooldown. Burst adds 20 voxels.
        /// </summary>
        private void InitializePowerUps()
        {
            ConstructorService constructorService = new ConstructorService(Constructor);
            
            Dictionary<PowerUpType, System.Action> powerUps = new Dictionary<PowerUpType, System.Action>
            {
                {
                    PowerUpType.Win, () =>
                        {
                            Camera.CameraPositionReset(0.7f);
                            constructorService.CompleteModel();
                        }
                },
                {
                    PowerUpType.Colorless,
                    () => { constructorService.StartColorlessMode(GameInstances.PowerUpService.GetPowerUp(PowerUpType.Colorless).Cooldown); }
                },
                {
                    PowerUpType.Burst,
                    () => { constructorService.OnAddManyVoxel(20); }
                }
            };
            
            _gamePlayScreen.OnInitPowerUps(powerUps);
        }

        private bool IsStoryChallenge(ChallengeDefinition challenge)
        {
            return challenge.ModelType == ChallengeDefinition.GameMode.STORY || 
                   challenge.ModelType == ChallengeDefinition.GameMode.SHINY || 
                   challenge.ModelType == ChallengeDefinition.GameMode.TUTORIAL;
        }

        private bool IsRandomChallenge(ChallengeDefinition challenge)
        {
            return challenge.ModelType == ChallengeDefinition.GameMode.RANDOM;
        }

        /// <summary>
        /// The intro expects at least two background colors. The collection receipt is shown only
        /// for a daily reward challenge that has a non-empty collection id.
        /// </summary>
        private void ExecuteDefaultTask()
        {
            string vfxName = "Particles/FXEditorEnterPlatformExplosion";
            Debug.Log("Execute Default prechallenge task");
            Color[] backgroundColors = _challengeDefinition.GetBackgroundColors();
            
            bool showReceipt = _challengeDefinition is DailyRewardChallengeDefinition 
                && !string.IsNullOrEmpty((_challengeDefinition as DailyRewardChallengeDefinition).CollectionId);
            
            TaskStatus taskStatus = TaskConfiguredManager.Instance.Execute("RandomPreChallenge", new TaskParams<GameObject, Transform, GameObject, Color, Color, Transform, bool>(AssetsManager.LoadPrefab(vfxName), LevelContainer.transform, LevelContainer, backgroundColors[0], backgroundColors[1], _gamePlayScreen.CollectionBadgeHolder, showReceipt));
            GameInstances.coroutineRunner.StartCoroutine(WaitIntro(taskStatus));
        }

        private void ExecuteStoryTask()
        {
            // Only the challenge with the screeny tutorial blueprint id zooms the camera to 0.7
            // before the intro.
            if (IsScreenyChallenge())
            {
                Camera.SetZoom(0.7f);
            }

            string vfxName = _challengeDefinition.ModelType == ChallengeDefinition.GameMode.SHINY ? "Particles/FXEditorEnterPlatformExplosionShiny" : "Particles/FXEditorEnterPlatformExplosion";
            var vfxPrefab = AssetsManager.LoadPrefab(vfxName);
            string dialogueId = DialoguesIdHelper.GetFormattedTextId(_challengeDefinition, "{0}_intro");
            // Players who have not completed the tutorial must tap to continue. Tutorial
            // challenges use a 2 second delay and every other story-type challenge uses 3.5
            // seconds.
            bool waitForTap = !AbstractFacade<PlayerFacade>.Instance.HasCompletedTutorial();
            float delay = _challengeDefinition.ModelType == ChallengeDefinition.GameMode.TUTORIAL ? 2f : 3.5f;
            Color[] backgroundColors = _challengeDefinition.GetBackgroundColors();
            
            TaskStatus taskStatus = TaskConfiguredManager.Instance.Execute
                (
                    "GameplayPreChallenge",
                        new TaskParams<GameObject, Transform, GameObject, string, string, Color, Color, string, bool, float>
                        (
                            vfxPrefab, 
                            LevelContainer.transform, 
                            LevelContainer,
                            dialogueId,
                            "default_intro",
                            backgroundColors[0],
                            backgroundColors[1],
                            _islandProvider.GetIsland(_challengeDefinition),
                            waitForTap,
                            delay
                        )
                );
            
            GameInstances.coroutineRunner.StartCoroutine(WaitIntro(taskStatus));
        }
        
        private bool IsScreenyChallenge()
        {
            return _challengeDefinition.BlueprintId == GameplayTutorial.SCREENY_BLUEPRINT_ID;
        }

        private void ExecuteHypercubeTask()
        {
            string vfxName = _challengeDefinition.ModelType == ChallengeDefinition.GameMode.SHINY ? "Particles/FXEditorEnterPlatformExplosionShiny" : "Particles/FXEditorEnterPlatformExplosion";
            Debug.Log("Execute RandomPreChallenge task");
            Color[] backgroundColors = _challengeDefinition.GetBackgroundColors();

            // The receipt is shown only for a RandomChallengeDefinition that has a non-empty
            // collection id.
            bool showReceipt = _challengeDefinition is RandomChallengeDefinition &&
                               !string.IsNullOrEmpty((_challengeDefinition as RandomChallengeDefinition).CollectionId);
            TaskStatus taskStatus = TaskConfiguredManager.Instance.Execute("RandomPreChallenge", new TaskParams<GameObject, Transform, GameObject, Color, Color, Transform, bool>(AssetsManager.LoadPrefab(vfxName), LevelContainer.transform, LevelContainer, backgroundColors[0], backgroundColors[1], _gamePlayScreen.CollectionBadgeHolder, showReceipt));
            GameInstances.coroutineRunner.StartCoroutine(WaitIntro(taskStatus));
        }

        /// <summary>
        /// Waits one frame, then polls until the intro task completes. The mode selector appears
        /// only when more than one mechanic definition exists and the selected mechanic is not
        /// Normal. For example, three definitions with Normal selected start building right away.
        /// </summary>
        private IEnumerator WaitIntro(TaskStatus status)
        {
            yield return null;
            while (!status.Completed)
            {
                yield return null;
            }
            if (_gameMechanicsDefinitions != null && _gameMechanicsDefinitions.Count > 1 && !SelectedGameplayMechanic.Name.Equals(GameMechanics.Normal))
            {
                ShowGameModeSelector();
            }
            else
            {
                StartBuilding();                
            }

        }

        private void ShowGameModeSelector()
        {
            var parameters = new GameModeSelectorPopupParameters
            {
                GameModeDefinitionList = _gameMechanicsDefinitions,
                SelectedGameplayMechanic = Constructor.GameModeController.GameplayMechanicDefinition,
                OnClose = OnGameModeSelected,
            };
            UIManager.Instance.ShowPopup("GameModeRandomSelector", parameters);
        }

        /// <summary>
        /// The background colors come from the constructor's current game mode controller; the
        /// gameplayMechanic argument is not used. The GameModePreChallenge task is started without
        /// waiting for it, and building begins at once.
        /// </summary>
        private void OnGameModeSelected(IGameplayMechanicDefinition gameplayMechanic)
        {
            Color[] backgroundColors = Constructor.GameModeController.BackgroundColors;
            TaskConfiguredManager.Instance.Execute("GameModePreChallenge", new TaskParams<Color, Color>(backgroundColors[0], backgroundColors[1]));
            StartBuilding();
        }

        private void StartBuilding()
        {
            Debug.Log("PreChallenge completed");
            Constructor.StartGame(_gamePlayScreen);
            LevelContainer.GetComponent<Animator>().applyRootMotion = true;
        }

        private void OnResetCameraPosition()
        {
            Camera.CameraPositionReset(0.7f);
            Camera.PanController.AnimateBackToOrigin(2f);
        }

        /// <summary>
        /// Menu is assigned in StartGame, so this relies on the voxel model having been created
        /// before the state exits.
        /// </summary>
        protected override void OnExitState()
        {
            Constructor.Dispose();
            Menu.Dispose();    
            SceneManager.UnloadSceneAsync("Gameplay");
        }
    }
}
