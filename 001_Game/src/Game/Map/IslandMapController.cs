/*
 * Runs the island map screen for a single island. InitMapScroll is the entry point: it picks the
 * island, first id when none is given, and sets up the camera controller. It then records the last
 * challenge in a LastPlayedDefinition, builds the island and its back view, and flags stages for
 * activation animation. After that it places the camera, starts post-challenge animations and
 * initialises the background. Static fields keep a camera position across controller instances:
 * SaveCameraPosition stores it, and the next InitMapScroll restores it after a random challenge or
 * a stage with a model not done, then clears the flag. FixedUpdate drives the camera only after
 * initialisation.
 */
using Garvotor.Utils.Assets;
using Game.Api;
using Game.Base;
using Game.Data.Player.World.Events;
using Game.Facades;
using Game.GameData;
using Game.Logic;
using Game.Logic.Map;
using Game.Metrics;
using Game.PlayerData;
using Game.UI.Home;
using Game.Utils;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Game.Map   //IslandMapController.cs
{
    public class IslandMapController : MonoBehaviour, IMapController
    {
        /// <summary>
        /// Static, so the saved values outlive this component when the scene is rebuilt.
        /// </summary>
        private static Vector3 _preGameCameraPos = Vector3.zero;
        private static int _preGameIslandNumber = 0;
        private static bool _hasSavedCameraPos = false;

        public Transform Cam;

        private int _currentLimit = -1;
        /// <summary>
        /// Set at the end of InitMapScroll; until then FixedUpdate skips the camera update.
        /// </summary>
        private bool _initialized = false;
        private bool _firstMusicSinceSceneLoad = true;
        private bool _wasPlayingUpper = false;
        private bool _wasPlayingLower = false;
        private MapCameraController _mapCameraController;
        private LastPlayedDefinition _playedDefinition;
        /// <summary>
        /// Gets one entry per island that CreateIslands instantiates.
        /// </summary>
        private List<float> _limits;
        private PostGameplayAnimationService _animationsService;
        private Island _island;
        private IslandController _islandController;

        public MapBackgroundController BackgroundController;

        public bool IsMovingAutomatically
        {
            get => _mapCameraController.IsMovingAutomatically;
        }
        
        public bool PostChallengeActionsFinished
        {
            get => _animationsService.PostChallengeActionsFinished;
        }

        public bool IsDragging
        {
            get => _mapCameraController.IsDragging;
        }

        private MapFacade MapFacade
        {
            get => MapFacade.Instance;
        }

        /// <summary>
        /// The order matters. CreateIslands sets _islandController, which the later stage and
        /// animation calls use. InitMapPosition reads _hasSavedCameraPos before it is cleared.
        /// </summary>
        public void InitMapScroll(string islandId, ChallengeResult lastChallengeResult, bool autoResetZoom = false)
        {
            if (islandId == null)
            {
                islandId = MapFacade.GetIslandsIds().First();
            }

            _island = MapFacade.GetIsland(islandId);
            _playedDefinition = new LastPlayedDefinition();

            _mapCameraController = Cam.GetComponent<MapCameraController>();

            _mapCameraController.Init(
                    autoResetZoom,
                    Vector2.zero,
                    new Vector2(-4f, 4f),
                    new Vector2(-4f, 4f),
                    IslandMapScreen.SCREEN_NAME);

            _animationsService = new PostGameplayAnimationService();
            _animationsService.SetMapController(this);

            _playedDefinition.Won = lastChallengeResult.Won;
            // Only stage challenges record LastPlayedStage; otherwise it stays null, so there is
            // no played-stage camera target and no activation animation.
            if (lastChallengeResult.IsStageChallenge())
            {
                _playedDefinition.LastPlayedStage = ((StageChallengeDefinition)lastChallengeResult.ChallengeDefinition).Stage;
            }

            CreateIslands(_playedDefinition.LastPlayedStage != null ? _playedDefinition.LastPlayedStage.Island : null);
            CheckLastUnlockedStages();
            UpdateIslandStagesViews();

            bool user_won_model = lastChallengeResult.IsRandomChallenge();
            bool user_won_stage_not_models_done = lastChallengeResult.HasNotDoneModel();
            // Example: a random challenge returning with a saved position restores
            // _preGameCameraPos; a challenge with no saved position aims the camera from
            // GetStageCameraPosition.
            InitMapPosition((user_won_model || user_won_stage_not_models_done) && _hasSavedCameraPos);
            // Cleared so a later init does not reuse a stale position without a new
            // SaveCameraPosition call.
            _hasSavedCameraPos = false;
            _initialized = true;
            ExecutePostChallengeAnimations(lastChallengeResult);
            
            BackgroundController.Init(this);
            CheckNextIslandUnlock();
        }

        /// <summary>
        /// Looks up the island numbered one higher and raises the session flag when it is unlocked
        /// but not yet activated.
        /// </summary>
        private void CheckNextIslandUnlock()
        {
            var nextIsland = Facades.MapFacade.Instance.GetIsland(_island.Number + 1);

            if (nextIsland != null 
                && !nextIsland.IsLocked 
                && !nextIsland.IsActivated)
            {
                SessionFlags.SetFlag("unlockedIsland", true);
            }

        }

        private void ExecutePostChallengeAnimations(ChallengeResult result)
        {
            _animationsService.ExecutePostChallengeAnimations(
                result,
                OnFinishPostChallengeAnimations,
                "RandomRewardAnimation",
                new List<IslandController> {  _islandController});
        }

        /// <summary>
        /// Runs the activation animations only after a won stage challenge.
        /// </summary>
        private void OnFinishPostChallengeAnimations()
        {
            if (_playedDefinition.Won && _playedDefinition.LastPlayedStage != null)
            {
                AnimateActivatedStages();
            }           
        }

        /// <summary>
        /// Acts only when the last played stage is now completed and its island is not. It flags
        /// unlocked, deactivated stages not yet animated so they play their activation animation.
        /// </summary>
        private void CheckLastUnlockedStages()
        {
            if (_playedDefinition.LastPlayedStage == null || _playedDefinition.LastPlayedStage.State != StageState.Completed)
            {
                return;
            }

            IslandController lastIslandCompleted =
                _islandController;

            Island island = MapFacade.GetIsland(lastIslandCompleted.IslandNumber);

            if (!island.IsCompleted)
            {
                IEnumerable<Stage> stagesForAnimate = island.Stages.Where(
                   stage => stage.State == StageState.Deactivated && !stage.AnimateActivatedDone);

                foreach (Stage stage in stagesForAnimate)
                {
                    if (!stage.IsLocked)
                    {
                        stage.AnimateActivated = true;
                    }
                }
            }
        }

        private void UpdateIslandStagesViews()
        {
            if (_islandController.IsActivated)
            {
                _islandController.UpdateStagesView();
            }
        }

        public void AnimateActivatedStages()
        {
            if (_islandController.IsActivated)
            {
                _islandController.AnimateActivatedStages();
            }
        }

        public void AnimateCompletedStages()
        {
            if (_islandController.IsActivated)
            {
                _islandController.AnimateCompletedStages();
            }
        }

        public void ZoomTo(float targetZoomRatio, float duration)
        {
            _mapCameraController.ZoomTo(targetZoomRatio, duration);
        }

        /// <summary>
        /// The island is always placed at 20, so its limit is 20 minus half of MapHeight; a
        /// MapHeight of 40 gives 0.
        /// </summary>
        private void CreateIslands(Island lastIslandPlayed)
        {
            _limits = new List<float>();
            int currentPosition = 20;

            Island island = _island;
            Transform islandInstance = InstantiateIsland(island, currentPosition);
            if (islandInstance != null)
            {
                int limit = currentPosition == 0 ? -1000 : (currentPosition - (_islandController.MapHeight / 2));
                _limits.Add(limit);

                // UpdateScrollState reads MapHeight and position from this controller.
                _playedDefinition.LastIsland = islandInstance.GetComponent<IslandController>();
            }

            // Loads the back view synchronously, so it exists before the camera is placed.
            LoadIslandView();
        }

        private void OnIslandActivate(Island island, IslandController controller)
        {}

        private void LoadIslandView()
        {
            this._islandController.LoadIslandView();
        }

        /// <summary>
        /// Besides instantiating the island, it fills the LastPlayedDefinition fields that the
        /// camera placement reads later.
        /// </summary>
        private Transform InstantiateIsland(Island island, int position)
        {
            GameObject islandPrefab = AssetsManager.LoadPrefab(PrefabsPathTranslator.GetIslandViewPath(island.Id));
            if (islandPrefab != null)
            {
                GameObject goInstance = Instantiate(islandPrefab, transform);
                IslandController controller = goInstance.GetComponent<IslandController>();
                controller.Initialize(island, position, OnIslandActivate);
                _islandController = controller;

                Stage lastStage = _playedDefinition.LastPlayedStage;
                if (lastStage != null && island.Id == _playedDefinition.LastPlayedStage.Island.Id)
                {
                    _playedDefinition.LastPlayedIsland = controller;
                    // Stage numbers start at 1: stage 3 uses stagesPositions[2].
                    if (lastStage.Number <= controller.stagesPositions.Length)
                    {
                        _playedDefinition.LastPlayedStageGo = controller.stagesPositions[lastStage.Number - 1].gameObject;
                    }
                }
                // The stage the player should play next; its position becomes the fallback camera
                // target.
                int lastStageNumber = GetLastStageNumber(island);
                if (lastStageNumber <= controller.stagesPositions.Length)
                {
                    _playedDefinition.LastStageGo = controller.stagesPositions[lastStageNumber - 1].gameObject;
                }
                _playedDefinition.LastActiveIsland = controller;
                _playedDefinition.MaxNumber = island.Number;

                return goInstance.transform;
            }

            Debug.LogErrorFormat("Prafab map_{0} not found for island {1}", island.Number, island.Id);
            return null;
        }

        /// <summary>
        /// Does nothing when no island was instantiated.
        /// </summary>
        private void InitMapPosition(bool forceCameraPositionY)
        {
            if (_playedDefinition.LastActiveIsland != null)
            {
                UpdateScrollState();
                _mapCameraController.SetCameraPosition(forceCameraPositionY ? _preGameCameraPos : GetStageCameraPosition());
            }
        }

        private void UpdateScrollState()
        {
            int marginTop = 8;
            // Example: MapHeight 40 and position 20 give 20 + 20 - 8 = 32.
            float topLimit = (_playedDefinition.LastIsland.MapHeight / 2) + _playedDefinition.LastIsland.position - marginTop;
            _mapCameraController.UpdateLimits(topLimit);
            _mapCameraController.SetEnabled(true);
        }

        /// <summary>
        /// Prefers the last played stage, then the next stage to play; without the latter it uses
        /// the played island, then the active island.
        /// </summary>
        private Vector3 GetStageCameraPosition()
        {
            GameObject go;
            if (_playedDefinition.LastStageGo != null)
            {
                go = _playedDefinition.LastPlayedStageGo != null ? _playedDefinition.LastPlayedStageGo : _playedDefinition.LastStageGo;
            }
            else
            {
                go = _playedDefinition.LastPlayedIsland != null ? _playedDefinition.LastPlayedIsland.gameObject : _playedDefinition.LastActiveIsland.gameObject;
            }

            float minimunPos = 0;
            int x = 0;
            // Clamps the target y between 0 and the camera's TopLimit: a stage at y 40 with
            // TopLimit 32 gives 32. x is set to 0 and z is kept.
            float newCameraY = Math.Max(minimunPos, Math.Min(_mapCameraController.TopLimit, go.transform.position.y));
            return new Vector3(x, newCameraY, _mapCameraController.Position.z);
        }

        /// <summary>
        /// Returns the number of the first unlocked stage not completed. If all unlocked stages are
        /// completed it returns the last unlocked one, and 1 if none is unlocked. With stages 1 and
        /// 2 completed and 3 unlocked, it gives 3.
        /// </summary>
        private int GetLastStageNumber(Island island)
        {
            int lastIndex = 1;
            foreach (Stage stage in island.Stages)
            {
                if (!stage.IsLocked)
                {
                    lastIndex = stage.Number;

                    if (stage.State != StageState.Completed)
                    {
                        return stage.Number;
                    }
                }
            }

            return lastIndex;
        }

        /// <summary>
        /// stageNumber starts at 1; numbers past the positions array are ignored with no scroll.
        /// </summary>
        public void ScrollToStage(int islandNumber, int stageNumber, float duration, bool forceXToZero)
        {
            IslandController island = _islandController;
            if (stageNumber <= island.stagesPositions.Length)
            {
                float targetStagePosition = island.stagesPositions[stageNumber - 1].position.y;
                _mapCameraController.ScrollTo(targetStagePosition, null, duration, forceXToZero);
            }
        }

        private void FixedUpdate()
        {
            if (!_initialized)
            {
                return;
            }

            // Drives the camera controller from the physics step.
            _mapCameraController.CameraUpdate();
        }

        /// <summary>
        /// Stores the current camera position in static fields so the next InitMapScroll can
        /// restore it.
        /// </summary>
        public void SaveCameraPosition()
        {
            _hasSavedCameraPos = true;
            _preGameCameraPos = _mapCameraController.Position;
            _preGameIslandNumber = _currentLimit + 1;
        }

        public StageController GetLastStageControllerToPlay()
        {
            var island = MapFacade.GetIsland(_playedDefinition.LastActiveIsland.IslandNumber);
            var stageNumber = GetLastStageNumber(island);
            // Builds the id from the island and stage numbers, so it finds a controller only when
            // stage ids follow this pattern; otherwise GetStageController throws.
            string stageId = $"island{island.Number}-stage{stageNumber}";

            return _islandController.GetStageController(stageId);
        }
    }
}
