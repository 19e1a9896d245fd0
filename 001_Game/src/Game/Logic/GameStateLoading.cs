/*
 * Boots the game. On the first counted update it plays a splash sound and, on first launch, runs a
 * dependency graph of loading tasks (properties, settings, sign-up, player state, models,
 * collections, blueprints and more). It then picks the first real state from tutorial progress and
 * starts a second, callback-free batch of service tasks. When the state is entered again after
 * that first load, a shorter restart batch signs up and reloads player data before going to Home.
 * Loader holds the current task container and LoadingProgress scales its progress into the range
 * 0.2 to 1.
 */
using Garvotor.GarvotorSocial;
using Garvotor.Pushwoosh.Unity3dPlugin;
using Garvotor.Sound;
using Garvotor.Utils.Assets;
using Garvotor.Utils.Routines;
using Game;
using Game.Data.FreeMode;
using Garvotor.TaskTriggers;
using Game.Facades;
using Game.Loading;
using Game.Notifications;
using Game.PlayerData;
using Game.UI.Home;
using Game.Utils;
using System;
using Game.Appboy.Model;
using Game.Loading.Tasks;
using Game.Metrics;
using Assets.Scripts.Game.Loading.Tasks;
using UnityEngine.SceneManagement;
using Game.UI;
using UnityEngine;
using Game.GameData;
using Game.Blueprints;
using Game.Tasks.Popups;

namespace Game.Logic
{
    public class GameStateLoading : GameStateLogic
    { 

        /// <summary>
        /// Task ids; AddDependencies refers to tasks by these strings, so each id must match the
        /// one used when that task was added.
        /// </summary>
        private const string LOAD_PROPERTIES_ID = "loadProperties";
        private const string LOAD_SETTINGS_ID = "loadSettings";
        private const string CONFIG_LOGGING_ID = "configLogging";
        private const string ADS_SERVICE = "adsService";
        private const string SIGN_UP_ID = "signUp";
        private const string GET_PLAYER_STATE_ID = "getPlayerState";
        private const string GET_PRODUCTS_ID = "getProducts";
        private const string GET_USER_MODELS_ID = "getUserModels";
        private const string GET_USER_COLLECTIONS_ID = "getUserCollections";
        private const string CACHE_BLUEPRINTS_ID = "cacheBlueprints";

        private const string SHOW_PLAYER_PRESETS = "showPlayerPresets";
        private const string LOAD_LOCKS_AND_TASKS = "loadLocksAndTasks";

        private const string LOAD_AVAILABLE_FEATURES = "loadAvailableFeatures";

        private const string SHOW_GDPR_POPUP = "SHOW_GDPR_POPUP";

        private const string INIT_FACEBOOK = "initFacebook";

        private const string LOAD_SOCIAL_CHALLENGE = "loadSocialChallenge";
        private const string GET_DAILY_REWARD_BOARD = "getDailyRewardBoard";

        private const string GET_GAMEPLAY_SETTINGS = "getGameplaySettings";
        private const string GET_POWERUPS = "getPowerUps";

        private const string INIT_NOTIFICATIONS = "initNotifications";

        private const string INIT_APPBOY = "initAppboy";
        private const string INIT_FIREBASE = "initFirebase";

        private const string _corgiTaskName = "FirstStageFinish";
        private const string _unicornTaskName = "SecondStageFinish";
        private const string _screenyTaskName = "WaitFirstModelsFinishedNewFlow";

        private bool started;
        /// <summary>
        /// Set once the first full load completes; any later entry into this state runs the restart
        /// tasks instead.
        /// </summary>
        private bool initialized;
        /// <summary>
        /// Set only when LoadInitialState stays in this state, so OnExitState unloads the Loading
        /// scene itself; the Home and IslandMap states remove it on their own.
        /// </summary>
        private bool _removeLoadingScene;

        protected override void OnEnterState()
        {
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
            Application.targetFrameRate = 60;
            Debug.LogFormat("FX Volume {0}", SoundManager.Instance.UIVolume);
            Debug.LogFormat("Music Volume {0}", SoundManager.Instance.MusicVolume);
            started = false;
        }

        protected override void OnUpdateState()
        {
            if (stateUpdatesCount == 1)
            {
                SoundManager.Instance.PlayUISound(Resources.Load<AudioClip>("AudioClips/Fx/" + "Valdelin_splash"), 1.0f);

                if(initialized){
                    ExecuteRestartingTasks();
                }else{
                    ExecuteLoadingTasks();
                }
            }
        }
        
        private void ExecuteRestartingTasks()
        {
            // Reloads only player-bound data: sign-up first, then player state, then models and
            // collections, which both depend only on player state.
            Player.Instance.Restart();
            Loader = new LoadingTaskContainer(OnRestartTasksCompleted);
            Loader.AddTask(SIGN_UP_ID, new SignUpLoadingTask(10));
            Loader.AddTask(GET_PLAYER_STATE_ID, new GetPlayerStateLoadingTask(10)).AddDependencies(SIGN_UP_ID);
            Loader.AddTask(GET_USER_MODELS_ID, new GetUserModelsLoadingTask()).AddDependencies(GET_PLAYER_STATE_ID);
            Loader.AddTask(GET_USER_COLLECTIONS_ID, new GetUserCollectionsLoadingTask(2)).AddDependencies(GET_PLAYER_STATE_ID);
            Loader.Execute();
        }

        private void OnRestartTasksCompleted()
        {
            TaskTriggersService.Instance.Resume();
            NotificationsManager.Instance.ApplicationStarted();
            // Resumes rather than re-initialises task triggers, since Init already ran in
            // OnLoadTasksCompleted on the first load.
            GameLogic.Instance.SwitchToState(GameState.Home);
        }
        
        private void ExecuteLoadingTasks()
        {
            // Properties precede settings; settings precede logging, gameplay settings, player
            // presets and the GDPR popup; presets precede sign-up; sign-up precedes player state
            // and available features; player state precedes models, collections and the blueprint
            // cache. Locks and tasks, notifications and Appboy depend on nothing.
            Loader = new LoadingTaskContainer(OnLoadTasksCompleted);
           
            Loader.AddTask(LOAD_PROPERTIES_ID, new LoadPropertiesLoadingTask(1));
            Loader.AddTask(LOAD_SETTINGS_ID, new LoadSettingsLoadingTask(1)).AddDependencies(LOAD_PROPERTIES_ID);
            Loader.AddTask(LOAD_LOCKS_AND_TASKS, new LoadLocksAndTasksLoadingTask(1));
            Loader.AddTask(CONFIG_LOGGING_ID, new ConfigLoggingLoadingTask(.1f)).AddDependencies(LOAD_SETTINGS_ID);
            Loader.AddTask(GET_GAMEPLAY_SETTINGS, new GetGameplaySettingsLoadingTask()).AddDependencies(LOAD_SETTINGS_ID);
            Loader.AddTask(SHOW_PLAYER_PRESETS, new ShowPlayerPresetsLoadingTask()).AddDependencies(LOAD_SETTINGS_ID);
            Loader.AddTask(SIGN_UP_ID, new SignUpLoadingTask(10)).AddDependencies(SHOW_PLAYER_PRESETS);
            Loader.AddTask(GET_PLAYER_STATE_ID, new GetPlayerStateLoadingTask(10)).AddDependencies(SIGN_UP_ID);
            Loader.AddTask(LOAD_AVAILABLE_FEATURES, new LoadAvailableFeaturesTask(2)).AddDependencies(SIGN_UP_ID);
            Loader.AddTask(GET_USER_MODELS_ID, new GetUserModelsLoadingTask()).AddDependencies(GET_PLAYER_STATE_ID);
            Loader.AddTask(GET_USER_COLLECTIONS_ID, new GetUserCollectionsLoadingTask(3)).AddDependencies(GET_PLAYER_STATE_ID);
            Loader.AddTask(INIT_NOTIFICATIONS, new InitNotificationsLoadingTask(1));
            Loader.AddTask(INIT_APPBOY, new InitAppboyLoadingTask(1));
            Loader.AddTask(CACHE_BLUEPRINTS_ID, new CacheBlueprintsLoadingTask()).AddDependencies(GET_PLAYER_STATE_ID);
            Loader.AddTask(SHOW_GDPR_POPUP, new ShowGDPRPopupSubTask()).AddDependencies(LOAD_SETTINGS_ID);
            Loader.Execute();
        }

        private void OnLoadTasksCompleted()
        {
            TaskTriggersService.Instance.Init();

            CheatTool.Instance.Init();

            // Marks the first load done before choosing the next state, so a later return here
            // takes the restart path.
            initialized = true;
            
            NotificationsManager.Instance.ApplicationStarted();

            LoadInitialState();
            // Replaces Loader after the next state is requested, so LoadingProgress from here on
            // tracks these service tasks.
            ExecutePostLoadingTasks(); 
        }

        private void LoadInitialState()
        {
            SceneManager.SetActiveScene(SceneManager.GetSceneByName("Main"));

            // Tutorial on and unfinished, screeny built and desert island unfinished goes to the
            // island map. Otherwise Home is chosen if the tutorial is off, the screeny is built or
            // volcano stage 1 is complete. The rest (tutorial on, no screeny, volcano stage 1
            // open) stays here. Example: tutorial on, tutorial completed, screeny built fails the
            // first test and passes the second, so Home.
            if (AbstractFacade<FeatureService>.Instance.IsTutorialEnabled()
                && !AbstractFacade<PlayerFacade>.Instance.HasCompletedTutorial()
                && HasBuiltScreeny()
                && !HasCompletedDesertIsland())
            {
                GameLogic.Instance.SwitchToState(GameState.IslandMap);
            }
            else if (!AbstractFacade<FeatureService>.Instance.IsTutorialEnabled() || HasBuiltScreeny() || HasCompletedFirstVolcanoStage())
            {
                GameLogic.Instance.SwitchToState(GameState.Home);

            }
            else
            {
                // No state switch happens on this branch; the screeny blueprint is stored and
                // LOADING_FINISHED is flagged instead.
                _removeLoadingScene = true;
                CreateScreenyBlueprint();
                SessionFlags.SetFlag("LOADING_FINISHED", true);
            }
        }

        private bool HasCompletedFirstVolcanoStage()
        {
            var firstVolcanoStage = AbstractFacade<MapFacade>.Instance.GetStage("volcano-stage1");
            // Expects the map to hold a stage with id volcano-stage1; its IsComplete result is
            // returned directly.
            return (firstVolcanoStage.IsComplete());
        }

        private static bool HasCompletedDesertIsland()
        {
            // The desert island counts as completed only when both the first and the second stage
            // finish tasks have run at least once.
            return HasCompletedTask(_corgiTaskName) && HasCompletedTask(_unicornTaskName);
        }

        private static bool HasCompletedTask(string taskName)
        {
            return TaskTriggersService.Instance.GetTaskTriggersTimesCompleted(taskName) > 0;
        }

        private static bool HasBuiltScreeny()
        {
            return HasCompletedTask(_screenyTaskName);
        }

        protected override void OnExitState()
        {
            base.OnExitState();
            if (_removeLoadingScene)
            {
                if (SceneManager.GetSceneByName("Loading").isLoaded)
                {
                    SceneManager.UnloadSceneAsync("Loading");
                }
            }
        }

        /// <summary>
        /// These tasks declare no dependencies on each other and start after the initial state is
        /// chosen, so ads, products, Facebook, social challenges, power-ups and daily rewards do
        /// not hold up that choice.
        /// </summary>
        private void ExecutePostLoadingTasks()
        {
            Loader = new LoadingTaskContainer(null);
            Loader.AddTask(ADS_SERVICE, new InitAdsLoadingTask(5));
            Loader.AddTask(GET_PRODUCTS_ID, new GetProductsLoadingTask(10)).AddDependencies();
            Loader.AddTask(INIT_FACEBOOK, new InitFacebookLoadingTask(10));
            Loader.AddTask(LOAD_SOCIAL_CHALLENGE, new GetSocialChallengesLoadingTask(10));
            Loader.AddTask(GET_POWERUPS, new GetPowerUpsLoadingTask());
            Loader.AddTask(GET_DAILY_REWARD_BOARD, new GetDailyRewardsLoadingTask(10));
            Loader.Execute();
        }

        private void CreateScreenyBlueprint()
        {
            // Reads the bundled screeny JSON from Resources and stores it as a blueprint through
            // BlueprintsManager.
            TextAsset screenyText = Resources.Load<TextAsset>("screenyBlueprint/screeny");
            var screenyDefinition = new BlueprintDefinition(SimpleJSON.JSONNode.Parse(screenyText.text));
            BlueprintsManager.Instance.StoreBlueprint(screenyDefinition);
        }


        public LoadingTaskContainer Loader
        {
            get;
            private set;
        }

        public float LoadingProgress
        {
            // Maps task progress p to 0.2 + 0.8p, e.g. 0.5 gives 0.6; before any Loader exists it
            // reports 0.2.
            get { return (Loader != null ? Loader.Progress * (1.0f - 0.2f) + 0.2f : 0.2f); }
        }
    }
}
