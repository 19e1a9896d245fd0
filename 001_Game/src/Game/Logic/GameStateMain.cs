/*
 * Drives the map state. It loads the Map scene additively, waits for it in a coroutine, shows the
 * main screen, then initialises the map and plays post-free-mode and post-challenge animations
 * using the result passed in GameStateMainParameters. MapController is assigned from outside and
 * must be set before the scene finishes loading, since MapCreated uses it straight away. Public
 * queries let screen actions ask for the last won model, previous XP and whether the played stage
 * unlocked the next island. Navigation methods hand off to ChallengeNavigationService or the
 * base-building state.
 */
using System.Collections;
using System.Collections.Generic;
using Garvotor.TaskTriggers;
using Garvotor.Utils.Assets;
using Game.Appboy.Model;
using Game.Blueprints;
using Game.Data.FreeMode;
using Game.Data.Player.Collections;
using Game.Facades;
using Game.GameData;
using Game.Map;
using Game.UI.Home;
using UnityEngine;
using Garvotor.UI;
using Garvotor.Utils;
using Game.Metrics;
using Game.PlayerData;
using Game.Sound;
using Game.UI;
using Game.UI.Screens.MainScreen;
using Game.UI.Screens.MainScreen.map;
using Game.UI.Screens.MainScreen.map.edition;
using Game.Utils;
using Garvotor.Pushwoosh.Unity3dPlugin.Static;
using SimpleJSON;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using Garvotor.GarvotorSocial;
using UnityEngineInternal;


namespace Game.Logic
{
    public class GameStateMainParameters : IGameStateParameter
    {
        /// <summary>
        /// Null when the map is entered without a challenge; the state then initialises the map
        /// with an empty result.
        /// </summary>
        public readonly ChallengeResult ChallengeResult;
        public readonly FreeModeResult FreeModeResult;
        /// <summary>
        /// OnItemSelectedForPlace fills this with both results left null.
        /// </summary>
        public readonly string ModelToPlaceId;

        public GameStateMainParameters(ChallengeResult challengeResult, FreeModeResult freeModeResult = null, string modelToPlaceId = null)
        {
            ChallengeResult = challengeResult;
            FreeModeResult = freeModeResult;
            ModelToPlaceId = modelToPlaceId;
        }
    }

    public class GameStateMap : GameStateLogic, IGameStateParametrizable, IGameStateMain
    {
        private MainStateHelper _cheatHelper;
        private GameStateMainParameters _gameStateParameters;
        private PostGameplayAnimationService _animationsService;
        private CompletedCollectionListener _completedCollectionListener;
        public MainScreenActions Actions { get; private set; }
        private readonly ChallengeNavigationService _challengeNavigationService = new ChallengeNavigationService();
        public bool PostChallengeActionsFinished { get { return _animationsService.PostChallengeActionsFinished; } }
        public bool PostChallengeActionsStarted { get { return _animationsService.PostChallengeActionsStarted; } }
        public MapController MapController { get; set; }

        private GameLogic GameLogic { get { return GameLogic.Instance; } }
        private IUIManager UIManager { get { return GameInstances.uiManager; } }
        private InventoryFacade InventoryFacade { get { return AbstractFacade<InventoryFacade>.Instance; } }

        protected override void Initialize()
        {
            // Actions gets the same navigation service instance as this state, so story-level
            // navigation from either goes through one service.
            Actions = new MainScreenActions(this, _challengeNavigationService);
            _completedCollectionListener = GameInstances.completedCollectionListener;
        }

        public void SetGameStateParameters(IGameStateParameter parameter)
        {
            _gameStateParameters = parameter as GameStateMainParameters;
        }

        protected override void OnEnterState()
        {
            _cheatHelper = new MainStateHelper();
            _animationsService = new PostGameplayAnimationService();
        }
        
        protected override void OnUpdateState()
        {
            // Setup runs once, when stateUpdatesCount equals 1.
            if (stateUpdatesCount != 1)return;

            Resources.UnloadUnusedAssets();
            Debug.Log("MAIN State");
            // Loaded additively so the current scenes stay; OnExitState unloads it again.
            var mapLoaderOperetion = SceneManager.LoadSceneAsync("Map", LoadSceneMode.Additive);
            GameInstances.coroutineRunner.StartCoroutine(WaitAndShowMainScreen(mapLoaderOperetion));

            AppboyManager.Instance.RefreshNewsfeeds();
            AbstractFacade<MapFacade>.Instance.LoadFakeRankingPlayers();
        }

        IEnumerator WaitAndShowMainScreen(AsyncOperation operation)
        {
            while (!operation.isDone) yield return null;
            AnalyticsManager.Instance.SendEvent(MetricEvents.EVENT_NAV_VIEW_MAP);
            Actions.ShowMainScreen();
            MapCreated();
            if (StartupTimeCalculator.Instance != null)
            {
                StartupTimeCalculator.Instance.SendEventTimeToStartApplication();
            }

        }

        void MapCreated()
        {
            // The animation service is given the controller before any animation is started below.
            _animationsService.SetMapController(MapController);

            ChallengeResult challengeResult = HasChallengeResult() ? _gameStateParameters.ChallengeResult : EmptyChallengeResult.Create();
            string modelToPlaceId = _gameStateParameters != null ? _gameStateParameters.ModelToPlaceId : null;
            // When no challenge result arrived, the map is initialised with
            // EmptyChallengeResult.Create() instead.
            MapController.InitMapScroll(challengeResult, false);

            // Free-mode animations are started before post-challenge ones.
            ExecutePostFreemodeAnimations();
            ExecutePostChallengeAnimations(challengeResult);
        }


        void ExecutePostFreemodeAnimations()
        {
            if (!HasFreeModeResult()) return;

            // The reward animation plays only if the blueprint earned in free mode has not been
            // placed yet.
            if (!AbstractFacade<InventoryFacade>.Instance.IsPersonalItemPlaced(_gameStateParameters.FreeModeResult.BlueprintId))
            {
                _animationsService.ExecuteFreeModeRewardAnimation(_gameStateParameters.FreeModeResult, "MapFreeModeRewardAnimation");
            }
        }

        void ExecutePostChallengeAnimations(ChallengeResult result)
        {
            _animationsService.ExecutePostChallengeAnimations(result, OnFinishPostChallengeAnimations, "RandomRewardAnimation", MapController.GetIslandControllers());
        }

        void OnFinishPostChallengeAnimations()
        {

            // Newly activated stages animate only after a won stage challenge; the collection
            // check runs in every case.
            if (_gameStateParameters.ChallengeResult.Won && _gameStateParameters.ChallengeResult.IsStageChallenge())
            {
                MapController.AnimateActivatedStages();
            }

            
            _completedCollectionListener.OnCollectionCompleted(CompletedCollectionFeature.ShowCompletedCollectionPopUp, Actions.ShowCollectionCompletedPopUp);
        }

        public bool HasChallengeResult()
        {
            return _gameStateParameters != null && _gameStateParameters.ChallengeResult != null;
        }

        bool HasFreeModeResult()
        {
            return _gameStateParameters != null && _gameStateParameters.FreeModeResult != null;
        }

        public string GetLastHypercubeModelWon()
        {
            // A random challenge's blueprint id wins; otherwise the first inventory item's id is
            // used, and null is returned when the inventory is empty and no random challenge was
            // played.
            string modelWonId = null;
            if(HasChallengeResult() && _gameStateParameters.ChallengeResult.IsRandomChallenge())
            {
                modelWonId = _gameStateParameters.ChallengeResult.ChallengeDefinition.BlueprintId;
            }

            if(modelWonId == null && InventoryFacade.GetItems().Count > 0)
            {
                modelWonId = InventoryFacade.GetItems()[0].BlueprintId;
            }
            
            return modelWonId;
        }

        public int GetPrevXp()
        {
            // Needs parameters with a ChallengeResult, read without a check.
            return _gameStateParameters.ChallengeResult.PrevXp;
        }

        public void PlayStoryLevel(Stage stage)
        {
            // The camera position is saved before leaving for the level; ReplayStoryLevel does not
            // save it.
            MapController.SaveCameraPosition();
            _challengeNavigationService.PlayStoryLevel(stage, Actions.ShowMainScreen, GameState.Map);
        }

        public void ReplayStoryLevel(string blueprintId)
        {
            _challengeNavigationService.ReplayStoryLevel(blueprintId, Actions.ShowMainScreen, GameState.Map);
        }
        
        protected override void OnExitState()
        {
            _cheatHelper.Destroy();
            SceneManager.UnloadSceneAsync("Map");
        }

        #region IGameStateMain

        public bool CanShowMapButton { get { return false; } }
        public bool CanShowBaseButton { get { return true; } }

        public GameState State { get { return GameState.Map; } }

        #endregion

        public void OnItemSelectedForPlace(string item)
        {
            // Only the model id is passed; both results are null, and the switch goes through the
            // loader.
            GameLogic.SwitchToStateWithLoader(GameState.BaseBuilding, new GameStateMainParameters(null,null, item));
        }

        public void OnTapEditionCancel()
        {
            
        }

        public void BeforeChangeState()
        {
            MapController.SaveCameraPosition();
        }

        public bool HasUnlockedIsland()
        {
            // True only when the last challenge was a stage challenge, the island numbered one
            // above its island exists and is unlocked, and the stage was not a rebuild. Example: a
            // non-rebuild stage on island 2 checks island 3's lock.
            if(!IsLastPlayedStage()) return false;
            var playedStageNextIsland = GetStagePlayedNextIsland();
            bool isRebuild = false;

            var stageChallengeDef = _gameStateParameters.ChallengeResult.ChallengeDefinition as StageChallengeDefinition;
            if (stageChallengeDef != null)
            {
                isRebuild = stageChallengeDef.IsRebuild;
            }

            return (playedStageNextIsland != null && !playedStageNextIsland.IsLocked && !isRebuild);
        }


        public Island GetStagePlayedNextIsland()
        {
            if (!IsLastPlayedStage()) return null;

            // The cast is guarded by IsLastPlayedStage, which checked the type just above.
            var stageChallengeDefinition = (StageChallengeDefinition)_gameStateParameters.ChallengeResult.ChallengeDefinition;
            // HasUnlockedIsland treats a null result here as no unlock.
            return AbstractFacade<MapFacade>.Instance.GetIsland(stageChallengeDefinition.Stage.Island.Number + 1);
        }

        private bool IsLastPlayedStage()
        {
            return HasChallengeResult() && _gameStateParameters.ChallengeResult.ChallengeDefinition is StageChallengeDefinition;
        }
    }
}
