/*
 * Runs the island map state in two phases. The first counted update picks the island id, removes
 * the Loading scene and asks BlueprintsLoader to cache that island's blueprints. The completion
 * callback then instantiates the map prefab, initialises its scroll with the incoming or an empty
 * challenge result, shows the map screen and plays music named after the island. Parameters come
 * from SetGameStateParameters and must be in place before that update. The XP reward animation
 * needs the screen, so it can run only once the callback has shown it.
 */
using System;
using Garvotor.Utils.Assets;
using Game.Blueprints;
using Game.GameData;
using Game.Map;
using Game.Metrics;
using Game.Facades;
using Game.UI.Home;
using UnityEngine;
using Garvotor.UI;
using Garvotor.Utils;
using Game.Sound;
using UnityEngine.Video;
using UnityEngine.SceneManagement;
using Garvotor.TaskTriggers;
using Game.UI;
using Game.UI.Screens.MainScreen.map.matchingView;

namespace Game.Logic
{
    public class GameStateIslandMapParameters : IGameStateParameter
    {
        public string IslandId;
        /// <summary>
        /// Null when the map is entered without a finished challenge; the state then passes an
        /// empty result to the map instead.
        /// </summary>
        public readonly ChallengeResult ChallengeResult;

        public GameStateIslandMapParameters(string islandId, ChallengeResult challengeResult = null)
        {
            IslandId = islandId;
            ChallengeResult = challengeResult;
        }
    }

    public class GameStateIslandMap : GameStateLogic, IGameStateParametrizable
    {
        private GameObject _islandMapGO;
        private GameStateIslandMapParameters _gameStateParameters;
        private IslandMapScreen _islandMapScreen;
        private IslandMapController _mapController;
        private IslandMapStateHelper _cheatHelper;
        private string _islandId;

        public IslandMapController MapController { get { return _mapController; } }
        /// <summary>
        /// False until the blueprint cache callback has created the map controller.
        /// </summary>
        public bool PostChallengeActionsFinished { get { return _mapController != null && _mapController.PostChallengeActionsFinished; } }

        bool HasChallengeResult()
        {
            return _gameStateParameters != null && _gameStateParameters.ChallengeResult != null;
        }

        protected override void OnEnterState()
        {
            base.OnEnterState();
            _cheatHelper = new IslandMapStateHelper();
        }

        protected override void OnUpdateState()
        {
            if (stateUpdatesCount != 1) return;
            
            // Without parameters the island defaults to "desert"; with parameters IslandId is used
            // as is, even if null.
            _islandId = _gameStateParameters != null ? _gameStateParameters.IslandId : "desert";
            BlueprintsLoader.CacheIslandBlueprints(_islandId, OnBluerptinsCacheComplete);
            TryRemoveLoadingScene();
        }

        void TryRemoveLoadingScene()
        {
            if (UnityEngine.SceneManagement.SceneManager.GetSceneByName("Loading").isLoaded)
            {
                UnityEngine.SceneManagement.SceneManager.UnloadSceneAsync("Loading");
            }
        }

        private void InitMap(ChallengeResult challengeResult)
        {
            _islandMapGO = UnityEngine.Object.Instantiate(AssetsManager.LoadPrefab("Prefabs/Maps/IslandMap"));
            _mapController = _islandMapGO.GetComponent<IslandMapController>();
            _mapController.InitMapScroll(_islandId, challengeResult, false);
        }

        private void OnBluerptinsCacheComplete()
        {
            // When no challenge result arrived, EmptyChallengeResult.Create() is passed to the map
            // instead of null.
            ChallengeResult challengeResult = HasChallengeResult() ? _gameStateParameters.ChallengeResult : EmptyChallengeResult.Create();

            InitMap(challengeResult);

            AnalyticsManager.Instance.SendEvent(MetricEvents.EVENT_NAV_VIEW_MAP, MetricsDataGenerator.DataForViewMap(_islandId));

            IslandMapScreenParamenters parameters = new IslandMapScreenParamenters();
            parameters.IslandId = _islandId;
            _islandMapScreen = UIManager.Instance.ShowScreen(IslandMapScreen.SCREEN_NAME, parameters) as IslandMapScreen;

            AbstractFacade<MapFacade>.Instance.LoadFakeRankingPlayers();

            // The clip path ends in the island id, e.g. "desert" loads AudioClips/Music/desert.
            MusicManager.Instance.PlayMusic(Resources.Load<AudioClip>("AudioClips/Music/" + _islandId), true, 1.0f, true, 2);
        }

        protected override void OnExitState()
        {
            UnityEngine.Object.Destroy(_islandMapGO);
            _cheatHelper.Destroy();
        }


        public void SetGameStateParameters(IGameStateParameter parameter)
        {
            _gameStateParameters = parameter as GameStateIslandMapParameters;
        }

        public void ShowStageXpRewardWithLastStageWon()
        {
            // Needs parameters carrying a ChallengeResult, since PrevXp is read from it directly.
            ShowStageXpReward(_gameStateParameters.ChallengeResult.PrevXp);
        }

        private void ShowStageXpReward(int prevXp)
        {
            int fromXp = prevXp;
            int toXp =  AbstractFacade<Facades.PlayerFacade>.Instance.GetUserXp();

            // Animates the HUD from the XP stored before the challenge to the player's current XP,
            // e.g. 120 to 150 after a 30 XP win.
            _islandMapScreen.MainHud.AnimXpChange(fromXp, toXp);
        }

        public string GetIslandId()
        {
            return _islandId;
        }
    }
}
