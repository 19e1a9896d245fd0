/*
 * Builds a vertical map of islands stacked along Y, tracks which island band the camera is in, and
 * uses that band to load and hide island views and to switch island music. InitMapScroll has to
 * run first. It records the last played stage, instantiates each island whose prefab loads at a
 * running Y position, derives the band limits, flags stages for activation animation, and then
 * places the camera either at a saved pre-game position or at the next stage to play. After that,
 * each FixedUpdate moves the camera and steps the current band by at most one. The static fields
 * carry a camera position and an island number across scene loads, so SaveCameraPosition before
 * leaving lets the next InitMapScroll restore them once.
 */
using Garvotor.Utils.Assets;
using Game;
using Game.Base;
using Game.Facades;
using Game.GameData;
using Game.Logic;
using Game.Logic.Map;
using Game.Map;
using Game.PlayerData;
using Game.Sound;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Game.Map
{
    public class MapController : MonoBehaviour, IMapController
    {
        /// <summary>
        /// These are static so they survive a scene reload: SaveCameraPosition fills all three, and
        /// the next InitMapScroll and CreateIslands read them.
        /// </summary>
        private static Vector3 _preGameCameraPos = Vector3.zero;
        private static int _preGameIslandNumber = 0;
        private static bool _hasSavedCameraPos = false;
        /// <summary>
        /// Index into _limits of the band the camera is in, and the code treats band i as island
        /// number i + 1. It starts at -1, so the first CheckCurrentIsland always counts as a
        /// change, which starts music and loads views.
        /// </summary>
        private int _currentLimit = -1;
        private bool _initialized;
        private bool _firstMusicSinceSceneLoad = true;
        private bool _wasPlayingUpper;
        private bool _wasPlayingLower;
        private MapCameraController _mapCameraController;
        private LastPlayedDefinition _playedDefinition;
        private Dictionary<int, IslandController> _islandsByNumber;
        /// <summary>
        /// Lower Y boundary of each instantiated island in creation order, computed as its start
        /// position minus half its height.
        /// </summary>
        private List<float> _limits;

        public Transform Cam;

        public bool IsMovingAutomatically { get { return _mapCameraController.IsMovingAutomatically; } }
        public bool IsDragging { get { return _mapCameraController.IsDragging; } }
        private MapFacade MapFacade { get { return MapFacade.Instance; } }

        private void Awake()
        {
            // Registers this instance with the main game state so other game code can reach the
            // map.
            Logic.GameLogic.Instance.GetGameStateMain().MapController = this;
        }
        
        /// <summary>
        /// Sets _initialized last, so FixedUpdate does nothing until every step below has finished.
        /// </summary>
        public void InitMapScroll(ChallengeResult lastChallengeResult, bool autoResetZoom = false)
        {            
            _playedDefinition = new LastPlayedDefinition();
            _mapCameraController = Cam.GetComponent<MapCameraController>();
            
            _mapCameraController.Init(autoResetZoom, Vector2.zero, new Vector2(-4f, 4f), new Vector2(-4f, 4f), null);
            _islandsByNumber = new Dictionary<int, IslandController>();
            
            if (lastChallengeResult.IsStageChallenge())
            {
                _playedDefinition.LastPlayedStage = ((StageChallengeDefinition)lastChallengeResult.ChallengeDefinition).Stage;
            }
            
            CreateIslands(_playedDefinition.LastPlayedStage != null ? _playedDefinition.LastPlayedStage.Island : null);
            
            CheckLastUnlockedStages();
            UpdateIslandStagesViews();
            
            bool isRandom = lastChallengeResult.IsRandomChallenge();
            bool hasNotDoneModel = lastChallengeResult.HasNotDoneModel();
            // The saved pre-game camera position is used only after a random challenge or one with
            // HasNotDoneModel, and only if SaveCameraPosition ran. Otherwise the camera goes to
            // the next stage to play.
            InitMapPosition((isRandom || hasNotDoneModel) && _hasSavedCameraPos);
            //Once used, it's turned back to false to start well other time
            _hasSavedCameraPos = false;
            _initialized = true;
        }

        /// <summary>
        /// Runs only when the last played stage ended completed. In every island not yet completed,
        /// it flags each deactivated, unlocked stage whose activation has not been animated yet, so
        /// AnimateActivatedStages can play it later.
        /// </summary>
        private void CheckLastUnlockedStages()
        {
            if (_playedDefinition.LastPlayedStage == null || _playedDefinition.LastPlayedStage.State != StageState.Completed)
                return;

            foreach (var controller in _islandsByNumber.Values)
            {
                var island = MapFacade.GetIsland(controller.IslandNumber);
                if (!island.IsCompleted)
                {
                    var stages = island.Stages.Where(stage => stage.State == StageState.Deactivated && !stage.AnimateActivatedDone);
                                        
                    foreach (var stage in stages)
                    {
                        if (!stage.IsLocked)
                            stage.AnimateActivated = true;
                    }
                }
            }
        }

        /// <summary>
        /// Only activated islands refresh their stage views. The two animate methods below apply
        /// the same filter.
        /// </summary>
        private void UpdateIslandStagesViews()
        {
            foreach (var controller in _islandsByNumber.Values)
            {
                if (controller.IsActivated)
                    controller.UpdateStagesView();
            }
        }

        public void AnimateActivatedStages()
        {
            foreach (var controller in _islandsByNumber.Values)
            {
                if (controller.IsActivated)
                    controller.AnimateActivatedStages();
            }
        }

        public void AnimateCompletedStages()
        {
            foreach (var controller in _islandsByNumber.Values)
            {
                if (controller.IsActivated)
                    controller.AnimateCompletedStages();
            }
        }
        
        /// <summary>
        /// Stacks islands upward starting at Y 20, placing each one at the running total of the
        /// heights before it. For example, heights 10 and 12 give positions 20 and 30, limits 15
        /// and 24, and the coming-soon hint at 42.
        /// </summary>
        private void CreateIslands(Island lastIslandPlayed)
        {
            IEnumerable<Island> islands = MapFacade.GetIslands();
            Island firstNoCompletedIsland = null;
            
            _limits = new List<float>();
            int maxIslandNumber = 20;

            foreach (var island in islands)
            {
                var island_transform = InstantiateIsland(island, maxIslandNumber);
                if (island_transform != null)
                {
                    var limit = maxIslandNumber == 0 ? -1000 : maxIslandNumber - _islandsByNumber[island.Number].MapHeight / 2;
                    _limits.Add(limit);
                    maxIslandNumber += _islandsByNumber[island.Number].MapHeight;
                    //Last Island is the more "high" one
                    _playedDefinition.LastIsland = island_transform.gameObject.GetComponent<IslandController>();
                    // Ends as the last activated island in iteration order and serves as the final
                    // fallback target below.
                    if (island.IsActivated)
                        firstNoCompletedIsland = island;
                }
            }
            //No idea why but it's sometimes null
            if (lastIslandPlayed == null)
            {
                // Falls back first to the island stored by SaveCameraPosition, and only then to
                // the last activated island.
                if (_preGameIslandNumber != 0 && _islandsByNumber.ContainsKey(_preGameIslandNumber))
                    lastIslandPlayed = _islandsByNumber[_preGameIslandNumber].Island;
                else
                    lastIslandPlayed = firstNoCompletedIsland;
            }

            // Only the target island loads synchronously, while its immediate neighbours load in
            // the background.
            LoadIslandView(lastIslandPlayed);
            //Loads next image before hand and deletes it after (see FixedUpdate)
            if (_islandsByNumber.ContainsKey(lastIslandPlayed.Number + 1))
            {
                LoadIslandViewAsync(_islandsByNumber[lastIslandPlayed.Number + 1].Island);
            }
            if (_islandsByNumber.ContainsKey(lastIslandPlayed.Number - 1))
            {
                LoadIslandViewAsync(_islandsByNumber[lastIslandPlayed.Number - 1].Island);
            }

            // The hint goes at the running position just past the top of the last island.
            CreateComingSoonHint(maxIslandNumber);
        }

        private void CreateComingSoonHint(int lastIslandPos)
        {
            var hint = UnityEngine.Object.Instantiate(AssetsManager.LoadPrefab("Prefabs/Maps/map_coming_soon"), transform);
            hint.transform.localPosition = Vector3.up * (lastIslandPos);
        }

        /// <summary>
        /// Callback handed to each IslandController.Initialize. It makes the newly activated island
        /// the last active one, points LastStageGo at its next stage to play, and recomputes the
        /// scroll limit.
        /// </summary>
        private void OnIslandActivate(Island island, IslandController controller)
        {
            //Needed to show the arrow
            SessionFlags.SetFlag("unlockedIsland", true);
            _playedDefinition.LastActiveIsland = controller;
            int number = GetLastStageNumber(island);
            if (number <= controller.stagesPositions.Length)
            {
                _playedDefinition.LastStageGo = controller.stagesPositions[number - 1].gameObject; // avoid game crash when missing stage prefab
            }
            UpdateScrollState();
        }

        private void LoadIslandViewAsync(Island island)
        {
            if (island != null)
                _islandsByNumber[island.Number].LoadIslandViewAsync();
        }

        private void LoadIslandView(Island island)
        {
            if (island != null)
                _islandsByNumber[island.Number].LoadIslandView();
        }

        private void HideIslandView(Island island)
        {
            if (island != null)
                _islandsByNumber[island.Number].HideIslandView();
        }

        /// <summary>
        /// When the prefab is missing, this logs and returns null, so that island gets no
        /// controller, no entry in _islandsByNumber and no limit. It also records the controller
        /// for the last played island and tracks the highest-numbered activated island.
        /// </summary>
        private Transform InstantiateIsland(Island island, int position)
        {
            GameObject islandGo = AssetsManager.LoadPrefab(PrefabsPathTranslator.GetIslandViewPath(island.Id));            
            if (islandGo != null)
            {                
                GameObject instantiatedIsland = UnityEngine.Object.Instantiate(islandGo, transform);                
                var controller = instantiatedIsland.GetComponent<IslandController>();
                controller.Initialize(island, position, OnIslandActivate);                
                _islandsByNumber.Add(island.Number, controller);
                Stage lastPlayedStage = _playedDefinition.LastPlayedStage;
                if (lastPlayedStage != null && island.Id == _playedDefinition.LastPlayedStage.Island.Id)
                {
                    _playedDefinition.LastPlayedIsland = controller;
                    if (lastPlayedStage.Number <= controller.stagesPositions.Length)
                    {
                        _playedDefinition.LastPlayedStageGo = controller.stagesPositions[lastPlayedStage.Number - 1].gameObject; // avoid game crash when missing stage prefab
                    }
                }
                if (island.IsActivated)
                {
                    // True for the first activated island and for any activated island with a
                    // higher number than MaxNumber, so LastActiveIsland ends as the
                    // highest-numbered activated island.
                    bool destinationIsLastPLayed = _playedDefinition.LastActiveIsland == null || _playedDefinition.MaxNumber < island.Number;
                    if (destinationIsLastPLayed)// No idea why, but _playedDefinition.LastPlayedIsland doesn't work here.
                    {
                        int number = GetLastStageNumber(island);
                        if (number <= controller.stagesPositions.Length)
                        {
                            _playedDefinition.LastStageGo = controller.stagesPositions[number - 1].gameObject; // avoid game crash when missing stage prefab
                        }
                        _playedDefinition.LastActiveIsland = controller;
                        _playedDefinition.MaxNumber= island.Number;
                    }                    
                }
                return instantiatedIsland.transform;
            }
            Debug.LogErrorFormat("Prafab map_{0} not found for island {1}", island.Number, island.Id);
            return null;
        }

        /// <summary>
        /// If no island is active, the camera stays where Init placed it and no band or music is
        /// set up here.
        /// </summary>
        private void InitMapPosition(bool forceCameraPositionY)
        {
            //temporal fix, there is a bug when you play the first level not letting the camera to point to the appropiate point
            //When it does it reajusts well
            if (_playedDefinition.LastActiveIsland != null)
            {
                UpdateScrollState();
                
                _mapCameraController.SetCameraPosition(forceCameraPositionY ? _preGameCameraPos : GetStageCameraPosition());
                CheckCurrentIsland();
            }
        }

        /// <summary>
        /// The top limit is the top edge of the highest island minus 8. For example, an island at
        /// position 30 with height 12 gives 30 + 6 - 8 = 28.
        /// </summary>
        private void UpdateScrollState()
        {
            int offsetIncrease = 8;
            float topLimit = (_playedDefinition.LastIsland.MapHeight / 2) + _playedDefinition.LastIsland.position - offsetIncrease;
            _mapCameraController.UpdateLimits(topLimit);
            _mapCameraController.SetEnabled(true);
        }

        /// <summary>
        /// A hard check scans every limit and picks the last band whose limit lies below the
        /// camera's Y, or 0 if there is none; with limits 15 and 24, Y 20 gives band 0 and Y 30
        /// gives band 1. A soft check moves at most one band per call, which is enough because
        /// FixedUpdate calls it every step.
        /// </summary>
        private void CheckCurrentIsland(bool hardCheck = true)
        {
            int prevLimit = _currentLimit;
            //Used after CameraUpdate, can iterate serching current adjacent visual islands (soft)
            if (hardCheck)
            {
                _currentLimit = 0;
                for (int i = 0; i < _limits.Count; i++)
                {
                    if (_mapCameraController.Position.y > _limits[i])
                    {
                        _currentLimit = i;
                    }
                }
            }
            else
            {
                if (_currentLimit > 0 && _mapCameraController.Position.y < _limits[_currentLimit])
                {
                    _currentLimit--;
                }
                else if (_currentLimit < _limits.Count - 1)
                {
                    if (_mapCameraController.Position.y > _limits[_currentLimit + 1])
                    {
                        _currentLimit++;
                    }
                }
            }
            PlayJustOneMusic(prevLimit);

            // Keeps the current island (band + 1) and its neighbours loaded. Going down loads the
            // island below and hides the one two above. Going up loads the island above and hides
            // the one two below.
            if (prevLimit > _currentLimit) // Going down
            {
                if (_islandsByNumber.ContainsKey(_currentLimit))
                {
                    LoadIslandViewAsync(_islandsByNumber[_currentLimit].Island);
                }
                if (_islandsByNumber.ContainsKey(_currentLimit + 3))
                {
                    HideIslandView(_islandsByNumber[_currentLimit + 3].Island);
                }
            }
            else if (prevLimit < _currentLimit) // Going up
            {
                if (_islandsByNumber.ContainsKey(_currentLimit + 2))
                {
                    LoadIslandViewAsync(_islandsByNumber[_currentLimit + 2].Island);
                }
                
                if (_islandsByNumber.ContainsKey(_currentLimit - 1))
                {
                    HideIslandView(_islandsByNumber[_currentLimit - 1].Island);
                }
            }
        }
        
        //no used
        private void PlayAllMusicsAtTheSameTime(int prevCurrLimit)
        {
            float distUpperLimit = _currentLimit < _limits.Count - 1 ? Math.Abs(_mapCameraController.Position.y - _limits[_currentLimit + 1]) : 1000;
            float distLowerLimit = Math.Abs(_mapCameraController.Position.y - _limits[_currentLimit]);
            bool lower = distLowerLimit < 2f;
            bool upper = distUpperLimit < 2f;
            bool both = !lower && !upper;
            string islandId;

            if (prevCurrLimit != _currentLimit)
            {
                islandId = _islandsByNumber[_currentLimit + 1].IslandId;
                MusicManager.Instance.PlayMusic(Resources.Load<AudioClip>($"AudioClips/Music/{islandId}"), both, 1, true, 2f);
                if (lower)
                {
                    islandId = _islandsByNumber[_currentLimit].IslandId;
                    MusicManager.Instance.PlayMusic(Resources.Load<AudioClip>($"AudioClips/Music/island{_currentLimit}"), false, 1, true, 2f);
                }
                if (upper)
                {
                    islandId = _islandsByNumber[_currentLimit + 2].IslandId;
                    MusicManager.Instance.PlayMusic(Resources.Load<AudioClip>($"AudioClips/Music/{islandId}"), false, 1, true, 2f);
                }
                _wasPlayingLower = lower;
                _wasPlayingUpper = upper;
            }
            else
            {
                if (_wasPlayingLower && !lower)
                {
                    islandId = _islandsByNumber[_currentLimit].IslandId;
                    MusicManager.Instance.StopMusic($"{islandId}", 2f);
                }
                if (!_wasPlayingLower && lower)
                {
                    islandId = _islandsByNumber[_currentLimit].IslandId;
                    MusicManager.Instance.PlayMusic(Resources.Load<AudioClip>($"AudioClips/Music/{islandId}"), false, 1, true, 2f);
                    _wasPlayingLower = true;
                }
                if (_wasPlayingUpper && !upper)
                {
                    islandId = _islandsByNumber[_currentLimit + 2].IslandId;
                    MusicManager.Instance.StopMusic($"{islandId}", 2f);
                }
                if (!_wasPlayingUpper && upper && _islandsByNumber.ContainsKey(_currentLimit + 2) && _islandsByNumber[_currentLimit + 2].IsActivated)
                {
                    islandId = _islandsByNumber[_currentLimit + 2].IslandId;
                    MusicManager.Instance.PlayMusic(Resources.Load<AudioClip>($"AudioClips/Music/{islandId}"), false, 1, true, 2f);
                    _wasPlayingUpper = true;
                }
            }
        }
        
        /// <summary>
        /// Changes the music only when the band changed and the matching island exists. The clip
        /// path comes from the IslandId. The first call after a scene load passes the opposite flag
        /// and a duration of 2 instead of 4.
        /// </summary>
        private void PlayJustOneMusic(int prevCurrLimit)
        {
            string islandId;
            if (prevCurrLimit != _currentLimit && _islandsByNumber.ContainsKey(_currentLimit + 1))
            {
                islandId = _islandsByNumber[_currentLimit + 1].IslandId;
                MusicManager.Instance.PlayMusic(Resources.Load<AudioClip>($"AudioClips/Music/{islandId}"), true, 1, !_firstMusicSinceSceneLoad, _firstMusicSinceSceneLoad ? 2 : 4);
                _firstMusicSinceSceneLoad = false;
            }
        }
        
        /// <summary>
        /// Targets the last played stage object when it exists and a next-stage object was found;
        /// otherwise it targets the last played island, or failing that the last active island. Y
        /// is clamped between 0 and the camera TopLimit and X is forced to 0. With TopLimit 28, a
        /// stage at 35 gives 28 and a stage at -3 gives 0.
        /// </summary>
        private Vector3 GetStageCameraPosition()
        {
            GameObject lastStageGo;
            if (_playedDefinition.LastStageGo != null)
            {
                //In case the event changed the icon
                lastStageGo = (_playedDefinition.LastPlayedStageGo != null) ? _playedDefinition.LastPlayedStageGo : _playedDefinition.LastStageGo;
            }
            else
            {
                lastStageGo = (_playedDefinition.LastPlayedIsland != null) ? _playedDefinition.LastPlayedIsland.gameObject : _playedDefinition.LastActiveIsland.gameObject;
            }
            float topLimit = 0;
            int posX = 0;
            float posY = Math.Max(topLimit, Math.Min(_mapCameraController.TopLimit, lastStageGo.transform.position.y));
            return new Vector3(posX, posY, _mapCameraController.Position.z);
        }

        /// <summary>
        /// Returns the number of the first unlocked stage that is not completed, otherwise the last
        /// unlocked stage, otherwise 1. For example, stages 1 and 2 completed and stage 3 unlocked
        /// gives 3. Callers use the result as a 1-based index into stagesPositions after checking
        /// it against Length.
        /// </summary>
        private int GetLastStageNumber(Island island)
        {
            int lastStageNumber = 1;
            foreach (Stage stage in island.Stages)
            {
                if (!stage.IsLocked)
                {
                    lastStageNumber = stage.Number;
                    if (stage.State != StageState.Completed)
                    {
                        return stage.Number;
                    }
                }
            }
            return lastStageNumber;
        }
        
        /// <summary>
        /// stageNumber is 1-based. An unknown island or an out-of-range stage makes this do
        /// nothing. After starting the scroll, it recomputes the band from the camera's current
        /// position.
        /// </summary>
        public void ScrollToStage(int islandNumber, int stageNumber, float duration, bool forceXToZero)
        {
            if (_islandsByNumber.ContainsKey(islandNumber))
            {
                var island = _islandsByNumber[islandNumber];
                if (stageNumber <= island.stagesPositions.Length)
                {
                    float posY = island.stagesPositions[stageNumber - 1].position.y;
                    //Finally scrolls
                    _mapCameraController.ScrollTo(posY, null, duration, forceXToZero, 0f);
                    CheckCurrentIsland();
                }
            }
        }

        public void ZoomTo(float targetZoomRatio, float duration)
        {
            _mapCameraController.ZoomTo(targetZoomRatio, duration);
        }
        /// <summary>
        /// Keeps the camera's current Z and replaces only X and Y.
        /// </summary>
        public void SetMapPosition(float posX, float posY)
        {
            _mapCameraController.SetCameraPosition(new Vector3(posX, posY, _mapCameraController.Position.z));
        }

        private void FixedUpdate()
        {
            if (!_initialized)
            {
                return;
            }
            // The camera moves first, so the soft band check sees the updated position.
            _mapCameraController.CameraUpdate();
            CheckCurrentIsland(false);
        }

        public void SaveCameraPosition()
        {
            _hasSavedCameraPos = true;
            _preGameCameraPos = _mapCameraController.Position;
            // Stores the island number as band + 1, which matches the key CreateIslands looks up
            // on the next load.
            _preGameIslandNumber = _currentLimit + 1;
        }

        /// <summary>
        /// Requires LastActiveIsland to be set. It finds the stage controller by a name built from
        /// the island and stage numbers.
        /// </summary>
        public StageController GetLastStageControllerToPlay()
        {
            var lastIsland = MapFacade.GetIsland(_playedDefinition.LastActiveIsland.IslandNumber);
            int number = GetLastStageNumber(lastIsland);
            string name = $"island{lastIsland.Number}-stage{number}";
            return _islandsByNumber[lastIsland.Number].GetStageController(name);
        }

        public List<IslandController> GetIslandControllers()
        {
            // Returns a new list, so callers can change it without touching the dictionary.
            return _islandsByNumber.Values.ToList();
        }
    }
}
