/*
 * Central static registry that hands out the game's services and managers. Most properties can be
 * replaced through a setter, and a default is used otherwise. Some defaults are built once and
 * cached on first read. Others fall back to a scene singleton on every read without caching. A few
 * properties build a new object on each read.
 */
using Assets.Scripts.Game.Hypercube;
using Assets.Scripts.Game.Hypercube.Infrastructure;
using Game.Api;
using Game.DailyReward.Action;
using Game.DailyReward.Domain;
using Game.Data.Player;
using Game.Data.Player.Collections;
using Game.Loading.Tasks;
using Game.Localization;
using Game.Logic.Gameplay.GameModes;
using Game.Metrics;
using Garvotor.Analytics;
using Garvotor.UI;
using Game.PowerUp.Domain;
using Game.Utils.Infrastructure;
using Game.Utils.Storage;

namespace Game.Utils
{
    public static class GameInstances
    {
        private static ICoroutineRunner _coroutineRunner;
        private static IStorage _storage;
        private static IGameLocalizationManager _localizationManager;
        private static IUIManager _uiManager;
        private static GameplayMechanicsService _gameplayMechanicsService;
        private static HypercubeService _hypercubeService;
        private static IRequestsManager _requestsManager;
        private static ICommandsManager _commandsManager;

        /// <summary>
        /// Assigned from outside. FeatureService treats null as no features.
        /// </summary>
        public static AvailableFeatures availableFeatures;
        public static IPowerUps PowerUps;
        public static readonly PendingAdsService pendingAdsService = new PendingAdsService();
        public static readonly DailyRewardBoards dailyRewardBoards = new DailyRewardBoards();
        public static readonly CompletedCollectionListener completedCollectionListener = new CompletedCollectionListener();

        public static PowerUpService PowerUpService
        {
            // Builds a new wrapper on each read, over whatever PowerUps holds at that moment.
            get { return new PowerUpService(PowerUps); }
        }

        public static ClaimDailyReward claimDailyReward
        {
            // Also new on each read, and reading it creates commandsManager if needed.
            get { return new ClaimDailyReward(dailyRewardBoards, commandsManager); }
        }

        public static Garvotor.Game.VideoAds.AdsManager adsManager
        {
            get { return Garvotor.Utils.MonoBehaviourSingleton<Garvotor.Game.VideoAds.AdsManager>.Instance; }
        }

        public static IRequestsManager requestsManager
        {
            // Not cached: until a value is set, each read asks the singleton again.
            get { return _requestsManager ?? Garvotor.Utils.MonoBehaviourSingleton<RequestsManager>.Instance; }
            set { _requestsManager = value; }
        }

        public static ICommandsManager commandsManager
        {
            get
            {
                // Cheat wrapping is decided once, on first read. Later changes to the setting or
                // the build do not switch it.
                return _commandsManager ?? (_commandsManager = CheatsAllowed
                    ? new DebugCommandsManager(new CommandsManager())
                    : (ICommandsManager) new CommandsManager());
            }
            set { _commandsManager = value; }
        }

        private static bool CheatsAllowed
        {
            // A missing allowCheats setting counts as false, and any debug build allows cheats
            // regardless.
            get { return (Game.Settings.LocalProperties.GetBool("allowCheats") ?? false) || UnityEngine.Debug.isDebugBuild; }
        }

        public static IAnalyticsManager analyticsManager
        {
            get { return Garvotor.Utils.MonoBehaviourSingleton<AnalyticsManager>.Instance; }
        }

        public static HypercubeService hypercubeService
        {
            get
            {
                // Built over storage as it is at first read, so replacing storage later does not
                // reach this service.
                return _hypercubeService ?? (_hypercubeService = new HypercubeService(new HypercubeDefinition(), new SystemClock(),
                    new CachedHypercubeStorage(new PrefsHypercubeStorage(storage))));
            }
            set { _hypercubeService = value; }
        }

        public static ICoroutineRunner coroutineRunner
        {
            get
            {
                var unityRunner = _coroutineRunner as UnityEngine.Object;
                // A destroyed Unity runner is not C# null but compares equal to null through
                // Unity's operator. The cast lets this check detect it and fetch a fresh
                // CoroutineRunner instance.
                if (_coroutineRunner == null || (unityRunner is object && unityRunner == null))
                {
                    _coroutineRunner = CoroutineRunner.Instance;
                }
                return _coroutineRunner;
            }
            // Setting null makes the next read fall back to CoroutineRunner.Instance.
            set { _coroutineRunner = value; }
        }

        public static IGameLocalizationManager LocalizationManager
        {
            get { return _localizationManager ?? GameLocalizationManager.Instance; }
            set { _localizationManager = value; }
        }

        public static IUIManager uiManager
        {
            get { return _uiManager ?? UIManager.Instance; }
            set { _uiManager = value; }
        }

        public static GameplayMechanicsService GameplayMechanicsService
        {
            get { return _gameplayMechanicsService ?? (_gameplayMechanicsService = new GameplayMechanicsService()); }
            set { _gameplayMechanicsService = value; }
        }

        public static IStorage storage
        {
            // Defaults to storage backed by PlayerPrefs, created once.
            get { return _storage ?? (_storage = new PlayerPrefsStorage()); }
            set { _storage = value; }
        }
    }
}
