/*
 * Runs the home state: on entry it creates a helper, an animation service and starts the looping
 * base music. On its first counted update it shows the home screen, removes the Loading scene and,
 * if a challenge result came in its parameters, plays post-challenge reward animations. Parameters
 * arrive through SetGameStateParameters and are read only during that update, so they must be set
 * before it. OnExitState destroys the helper created on entry.
 */
using Garvotor.Utils;
using Garvotor.Utils.Assets;
using Game;
using Game.Appboy.Model;
using Game.GameData;
using Game.UI.Home;
using Game.UI.Screens.MainScreen.map.Buttons;
using Game.Logic;
using Game.Map;
using Garvotor.UI;
using UnityEngine;
using Game.Metrics;
using Game.Sound;
using Game.UI;
using Game.UI.Screens.MainScreen.map.edition;
using System;
using Game.UI.Screens.MainScreen.map;
using Game.Facades;
using Action = System.Action;
using Game.Utils;

namespace Game.Logic
{
    public class GameStateHome : GameStateLogic, IGameStateParametrizable
    {
        private GameStateHomeParameters _gameStateParameters;

        private IslandMapStateHelper _cheatHelper;

        private PostGameplayAnimationService _animationsService;

        protected override void OnEnterState()
        {
            base.OnEnterState();
            _cheatHelper = new IslandMapStateHelper();
            MusicManager.Instance.PlayMusic(Resources.Load<AudioClip>("AudioClips/Music/" + "base"), true, 1.0f, true, 2);
            _animationsService = new PostGameplayAnimationService();
        }

        protected override void OnUpdateState()
        {
            // Runs once, when stateUpdatesCount equals 1, so screen setup and analytics are not
            // repeated each frame.
            if (stateUpdatesCount == 1)
            {
                AnalyticsManager.Instance.SendEvent(MetricEvents.EVENT_NAV_VIEW_HOME);
                var parameters = HomeScreenParameters();
                UIManager.Instance.ShowScreen(HomeScreen.SCREEN_NAME, parameters);
                AppboyManager.Instance.RefreshNewsfeeds();
                TryRemoveLoadingScene();
                ExecutePostChallengeAnimations(_gameStateParameters);
            }
        }

        void TryRemoveLoadingScene()
        {
            if (UnityEngine.SceneManagement.SceneManager.GetSceneByName("Loading").isLoaded)
            {
                UnityEngine.SceneManagement.SceneManager.UnloadSceneAsync("Loading");
            }
        }

        HomeScreenParameters HomeScreenParameters()
        {
            // Null parameters or a null or empty CenterIsland give null, so no
            // HomeScreenParameters are built.
            return (_gameStateParameters != null && !string.IsNullOrEmpty(_gameStateParameters.CenterIsland)) ?
                new HomeScreenParameters(_gameStateParameters.CenterIsland) :
                null;
        }

        protected override void OnExitState()
        {
            _cheatHelper.Destroy();
        }

        public void SetGameStateParameters(IGameStateParameter parameter)
        {
            // The as-cast leaves the field null for any other parameter type, which both
            // HomeScreenParameters and ExecutePostChallengeAnimations treat as no data.
            _gameStateParameters = parameter as GameStateHomeParameters;
        }

        private void ExecutePostChallengeAnimations(GameStateHomeParameters parameters)
        {
            if (parameters == null) return;
            if (parameters.ChallengeResult == null) return;

            _animationsService.ExecutePostChallengeAnimations(parameters.ChallengeResult, OnFinishPostChallengeAnimations, "RandomRewardAnimation");
        }

        private void OnFinishPostChallengeAnimations()
        {
        }

    }
}
