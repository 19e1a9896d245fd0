/*
 * Runs one challenge of building a voxel model from a blueprint. It builds the voxel matrices,
 * reveals the preloaded voxels over several frames, and counts correct and incorrect placements in
 * a shared GameplayData. Each frame it asks a RulesManager whether play goes on or a rule has
 * ended the game. The setup calls need this order: Setup, then InitializeVoxelModel (its callback
 * fires once the initial voxels exist), then SetGameMode, since time rules need both the rules and
 * the data. SetColorsMenuInitialStock must run before voxels are placed or the HUD shows. Win,
 * lose, reset and cancel each end in animations or explosions, optional ads, a wait for the server
 * flag, and then a finish callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Garvotor.Tasks;
using Garvotor.Tweening;
using Garvotor.UI;
using Garvotor.Utils;
using Game.Facades;
using Game.GameData;
using Game.Inputs;
using Game.Logic.Gameplay.GameModes;
using Game.Logic.Gameplay.GameRules;
using Game.Metrics;
using Game.Sound;
using Game.UI;
using Game.Utils;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Game.Logic.Gameplay.Constructor
{
    /// <summary>
    /// Builds on the inherited constructor, which supplies the matrices, UsherStrategy,
    /// IsExploding, ExplosionTimer and the voxel creation helpers used here.
    /// </summary>
    public class GameVoxelConstructor : BaseVoxelConstructor
    {
        /// <summary>
        /// These events start with empty handlers, so they can be raised without a null check.
        /// OnDispose has no default handler, which is why it is checked before it is raised in
        /// OnDestroy.
        /// </summary>
        public event GameStartEventHandler OnStart = () => { };
        public event GameUpdateEventHandler OnUpdate = () => { };
        public event GameFinishEventHabdler OnFinish = () => { };
        public event VoxelPlacedEventHabdler OnVoxelPlaced = controller => { };
        public event OnDisposeEventHabdler OnDispose;
        private Garvotor.Game.VideoAds.AdsManager _adsManager;
        private readonly MatrixHelper _matrixHelper = new MatrixHelper();
        public GameModeControllerBase GameModeController { get; private set; }
        public LosePopup LosePopup { get; private set; }
        public BlueprintDefinition BluePrintDefinition { get; private set; }
        protected GameplayScreen GameplayScreen;
        protected ChallengeDefinition LvlDefinition;
        public RulesManager RulesManager { get; private set; }
        public GameplayData GameStateData { get; private set; }
        /// <summary>
        /// One rewarded-video placement key is used for the request, the availability check, the
        /// show, and the re-request after each show.
        /// </summary>
        private const string VIDEO_REWARD_PLACEMENT = "NoMoreTime";
        /// <summary>
        /// Seconds left at or below which alert mode starts. Example: limit 90 and 70.5 elapsed
        /// leaves 19.5, which is at most 20, so the alert shows.
        /// </summary>
        private const int TimeAlertValue = 20;
        /// <summary>
        /// Read in Setup before any play and passed to GetGameOverParameters and
        /// GetGameWonParameters when the challenge ends.
        /// </summary>
        private int _userPrevXp;
        private Action<IGameStateParameter> _onFinishGameCallback;
        private Action<IGameStateParameter> _onGotobaseBuilding;
        private Menu.VoxelColorsMenu _colorsMenu;
        /// <summary>
        /// Keeps UpdateHud from starting alert mode again on every frame once the threshold is
        /// crossed. Only HideAlertMode clears it.
        /// </summary>
        private bool _timeAlertMode;
        private bool _showingMissingVoxels;
        private GameplayTutorial _gameplayTutorial;
        private VoxelStreak _voxelStreak;
        private PlayerFacade PlayerFacade => PlayerFacade.Instance;
        protected GameplayFacade GameplayFacade => GameplayFacade.Instance;
        private MapFacade MapFacade => MapFacade.Instance;
        private TriggersFacade TriggersFacade => TriggersFacade.Instance;
        
        /// <summary>
        /// Time limit as first read from the rules, before extensions and the game-mode percentage.
        /// SetupTimeRules always recomputes from this value because it overwrites the rule's own
        /// TimeLimit.
        /// </summary>
        private float _challengeBaseTime;
        
        /// <summary>
        /// Correct-voxel counts right after the initial voxels are created. FinalizeExplosionMode
        /// restores them after a bomb reset, because the locked initial voxels survive the
        /// explosion.
        /// </summary>
        private int _startingDefaultVoxels;
        private int _startingDefaultObligatoryVoxels;
        private GlitchMaterialBehaviour _cubeErrorGlicth;
        /// <summary>
        /// Set by MakeColorsInvisible when the fade reaches zero. FinalizeExplosionMode waits on it
        /// before it resumes play.
        /// </summary>
        private bool _alreadyInvisible;
        

        /// <summary>
        /// False before InitializeVoxelModel has created the data, in any state other than Playing,
        /// and while an explosion runs.
        /// </summary>
        public bool IsPlaying
        {
            get { return GameStateData != null && GameStateData.State == GameplayState.Playing && !IsExploding; }

        }

        public ChallengeDefinition.GameMode GetCurrentModelType()
        {
            return LvlDefinition == null
                       ? ChallengeDefinition.GameMode.Unknown
                       : LvlDefinition.ModelType; 
        }

        /// <summary>
        /// Picks the usher first. A shiny challenge, or a blueprint wider or deeper than 11, gets
        /// ShinyModelsUsher; otherwise it gets NormalModelsUsher. Example: 12x5x8 gives shiny,
        /// while 11x20x11 gives normal because height is not checked. Input stays off until
        /// WaitAndResume turns it on. The ad placements requested here are the ones ShowAds and
        /// ShowVideoReward later check for. autoColor is computed last because GetAutoColor reads
        /// LvlDefinition.
        /// </summary>
        public void Setup(BlueprintDefinition bpDef, ChallengeDefinition lvlDefinition, Action<IGameStateParameter> onFinishGame, Action<IGameStateParameter> onGoToBaseBuilding)
        {
            UsherStrategy = lvlDefinition is ShinyChallengeDefinition
                                ? UsherStrategy = new ShinyModelsUsher()
                                : UsherStrategy = bpDef.Width > 11 || bpDef.Depth > 11
                                                      ? UsherStrategy = new ShinyModelsUsher()
                                                      : UsherStrategy = new NormalModelsUsher();
            UsherStrategy.Initialize(bpDef, transform.Find("PlataforAnim"), lvlDefinition.PlatformTextureName());
            SetInputEnabled(false);
            _adsManager = GameInstances.adsManager;
            _userPrevXp = PlayerFacade.GetUserXp();
            BluePrintDefinition = bpDef;
            LvlDefinition = lvlDefinition;
            _onFinishGameCallback = onFinishGame;
            _onGotobaseBuilding = onGoToBaseBuilding;
            _gameplayTutorial = new GameplayTutorial(GameplayFacade.GetCamera(), lvlDefinition, UsherStrategy.GetVoxelsContainer(Vector3.zero));
            GameplayFacade.GetCamera().PanController = GetComponent<GameplayPanController>();
            GameplayFacade.GetCamera().SetFrontTapRushModeObjectEnabled(false, this);
            _placeVoxelFXPool = "PlaceVoxelFreeMode";
            _voxelStreak = new VoxelStreak();
            _adsManager.RequestInterstitial("interstitial{platform}");
            _adsManager.RequestVideoReward(VIDEO_REWARD_PLACEMENT);
            _adsManager.RequestVideoReward("FinishModelReward");
            autoColor = GetAutoColor();
        }

        /// <summary>
        /// There are three outcomes. The auto-select feature gives (true, false). The colorless
        /// feature, or an AutocolorRule in the level rules, gives (true, true). Anything else gives
        /// (false, true). The first value is read as Enabled. The second is read as TintUncolored
        /// when the game is won.
        /// </summary>
        private AutocolorRule GetAutoColor()
        {
            if (IsAutoSelectColorEnabled())
            {
                return  new AutocolorRule(true, false);
            }   
            if (IsInColorlessMode() || RulesManager.RulesSetContainsType<AutocolorRule>(LvlDefinition.LevelRules))
            {
                return  new AutocolorRule( true, true);
            }
            return  new AutocolorRule(false, true);
        }

        /// <summary>
        /// Sizes both matrices to the blueprint and files each voxel definition at its position.
        /// The controller matrix is only allocated here and is filled as voxels are created.
        /// </summary>
        protected override void InitVoxelsMatrix()
        {
            int width = BluePrintDefinition.Width;
            int height = BluePrintDefinition.Height;
            int depth = BluePrintDefinition.Depth;
            
            VoxelsControllersMatrix = MatrixHelper.InitMatrix<VoxelController>(width, height, depth);
            
            VoxelsDefinitionMatrix =
                MatrixHelper.InitMatrix<VoxelDefinition>(width, height, depth);

            foreach (VoxelDefinition vDef in BluePrintDefinition.VoxelsDef)
            {
                MatrixHelper.AddElement(VoxelsDefinitionMatrix, vDef.Position, vDef);
            }
        }

        protected override VoxelGameObject CreateVoxelGameObject(Vector3 position)
        {
            return new VoxelGameObject(VoxelPrefab, UsherStrategy as IGameplayModelsUsher, position);
        }

        /// <summary>
        /// Only runs for levels that start from the floor. It takes every definition in row y = 0
        /// and creates one floor voxel under each. For other levels the list is not created here.
        /// </summary>
        protected override void CreateFloorVoxels()
        {
            if (!LvlDefinition.StartFromFloor)
                return;
            FloorVoxelsControllers = new List<FloorVoxelController>();

            List<VoxelDefinition> vList = MatrixHelper.GetElementsByY(VoxelsDefinitionMatrix, 0);

            for (int i = 0; i < vList.Count; i++)
            {
                var current = vList[i];
                FloorVoxelsControllers.Add(CreateFloorVoxel(current.Position, current));   
            }
        }
        

        private Action OnVoxelModelCreated { get; set; }

        /// <summary>
        /// Resets alert mode and coroutines, then builds fresh GameplayData from the blueprint's
        /// voxel count and the obligatory count. That count is 0 while ObligatoryVoxels has not
        /// been computed yet, as on the first run. It then loads the rules, records the base time
        /// and starts the asynchronous creation. onVoxelModelCreated runs at the end of
        /// CreateInitialVoxelsAsync, not on return from here.
        /// </summary>
        public void InitializeVoxelModel(Action onVoxelModelCreated)
        {
            OnVoxelModelCreated = onVoxelModelCreated;
            HideAlertMode();
            // Stops any resume, fade or finalize coroutine from an earlier run, so none can change
            // the new data.
            StopAllCoroutines();
            GameStateData = new GameplayData(BluePrintDefinition.VoxelsDef.Length, ObligatoryVoxels == null ? 0 : ObligatoryVoxels.Count,DialoguesIdHelper.GetChallengeTextId(LvlDefinition));
            GameStateData.Reset();

            if (LvlDefinition is StageChallengeDefinition)
            {
                var stageDef = LvlDefinition as StageChallengeDefinition;
                GameStateData.Grades = stageDef.Stage.Grades;
            }

            RulesManager = new RulesManager();
            RulesManager.AddRules(GetChallengeRules());
            var timeRule = GetChallengeTimeLimitRule();
            // With no time rule the base time is 0, and SetupTimeRules later returns early.
            _challengeBaseTime = timeRule != null ? timeRule.TimeLimit : 0f;
            CreateInitialVoxels();
        }

        /// <summary>
        /// Virtual, so a subclass can return a different rule set from the level's own.
        /// </summary>
        protected virtual IGameRule[] GetChallengeRules()
        {
            return LvlDefinition.LevelRules;
        }

        private bool IsAutoSelectColorEnabled()
        {
            return AbstractFacade<FeatureService>.Instance.IsAutoSelectColorEnabled();
        }

        private static bool IsInColorlessMode()
        {
            return AbstractFacade<FeatureService>.Instance.IsFeatureEnable("colorlessModels");
        }

        /// <summary>
        /// When auto colour is on, a placement is never reported as incorrect because of its
        /// colour, so the base colour check is skipped.
        /// </summary>
        protected override bool PlacedVoxelIsIncorrect(IVoxelController controller, Voxel.Side side)
        {
            if (HasAutocolorRule())
            {
                return false;
            }
            return base.PlacedVoxelIsIncorrect(controller, side);
        }

        private bool HasAutocolorRule()
        {
            return autoColor.Enabled;
        }

        

        /// <summary>
        /// Recomputes the limit as (base + extensions × extensionTime) × (1 +
        /// ExtraTimePercent/100). Example: base 60, Extension 30 s, 2 extensions and 10 percent
        /// give (60 + 60) × 1.1 = 132. Without an Extension, extensionTime is the rule's TimeLimit
        /// as it stands at this call. The result is written back to the rule and to GameStateData.
        /// This needs GameModeController, so it only works after SetGameMode.
        /// </summary>
        private void SetupTimeRules()
        {
            var timeRule = GetChallengeTimeLimitRule();
            if (timeRule == null)
            {
                return;
            }

            float extensionTime;
            if (timeRule.Extension != null)
            {
                extensionTime = (float) timeRule.Extension.Time.TotalSeconds;
            }else
            {
                extensionTime = timeRule.TimeLimit;
            }
            
            float time = _challengeBaseTime;
            time += GameStateData.TimeExtensionsCount*extensionTime;
            time *= 1f + (GameModeController.ExtraTimePercent/100f);

            timeRule.TimeLimit = time;
            GameStateData.ExtensionTime = extensionTime;
            GameStateData.SetTimeLimit(time);
        }

        

        /// <summary>
        /// Prefers a TimeLimitRule and falls back to a TimeLimitResetRule cast to TimeLimitRule.
        /// Returns null when neither is present.
        /// </summary>
        private TimeLimitRule GetChallengeTimeLimitRule()
        {
            return RulesManager.GetRuleByType<TimeLimitRule>() ??
            (TimeLimitRule)RulesManager.GetRuleByType<TimeLimitResetRule>();
        }

        /// <summary>
        /// State changes go through here so that triggers are re-checked after each one.
        /// </summary>
        private void ChangeState(GameplayState state)
        {
            GameStateData.ChangeState(state);
            TriggersFacade.CheckTriggers();
        }

        protected override void CreateInitialVoxels()
        {
            StartCoroutine(CreateInitialVoxelsAsync());
        }

        /// <summary>
        /// Creates a controller for each definition. A voxel is visible only when it is preloaded
        /// or lies below FixedRows; for example, FixedRows 2 shows rows 0 and 1. Preloaded fake
        /// voxels are counted as incorrect and cause a glitch. Obligatory voxels can only be found
        /// once all controllers exist. Visible voxels are then counted as correct, locked against
        /// removal and queued for stock deduction. The counts are captured last.
        /// </summary>
        private IEnumerator CreateInitialVoxelsAsync()
        {
            int count = 0;
            foreach (var vDef in BluePrintDefinition.VoxelsDef)
            {
                bool isVisible = IsVisibleCorrectInitialVoxel(BluePrintDefinition, vDef.Position);
                CreateVoxel(vDef, isVisible, false, true);
                
                if (IsVisibleFakeInitialVoxel(BluePrintDefinition, vDef.Position))
                {
                    var controller = CreateFakeIncorrectVoxel(vDef, vDef.Position, true, true, true);
                    AddIncorrectVoxel(controller.transform);
                    DoGlitch();
                }
                
                // The post-increment tests the old value, so the coroutine yields after the 1st,
                // 101st, 201st and later definitions, which spreads creation over frames.
                if (count++ % 100 == 0)
                {
                    yield return new WaitForEndOfFrame();
                }
            }

            ObligatoryVoxels = VoxelModelService.GetObligatoryVoxels(ControllersMatrix);

            foreach (var voxelController in MatrixHelper.GetElements(VoxelsControllersMatrix))
            {
                if (voxelController.IsVisible)
                {
                    // Counts the voxel and records its colour. The streak and the HUD only react
                    // when the state is Playing.
                    InitialVoxelCreated(voxelController);
                    voxelController.CanBeRemoved = false;
                }
            }
            
            // This snapshot is what a bomb reset goes back to.
            _startingDefaultVoxels = GameStateData.CurrentCorrectVoxels;
            _startingDefaultObligatoryVoxels = GameStateData.CurrentCorrectObligatoryVoxels;
            GameStateData.ModelTotalObligatoryVoxels = ObligatoryVoxels.Count;
            OnVoxelModelCreated.Invoke();
        }

        /// <summary>
        /// A removed fake voxel lowers the incorrect count. The erase event is sent with its final
        /// flag set to true.
        /// </summary>
        protected override void OnRemoveFakeVoxel(IVoxelController controller)
        {
            base.OnRemoveFakeVoxel(controller);
            RemoveIncorrectVoxel();
            int last_platform_finished = MapFacade.GetMaxIslandReachedIndex();
            MonoBehaviourSingleton<AnalyticsManager>.Instance.SendEvent(MetricEvents.EVENT_ERASED_VOXEL,
                                                          MetricsDataGenerator.DataForErasedVoxel(BluePrintDefinition.Id, last_platform_finished, AbstractFacade<PlayerFacade>.Instance.IsPlayerInTutorial(), LvlDefinition, true));
        }

        /// <summary>
        /// &amp;&amp; binds tighter than ||, so a voxel is visible when the preloaded list exists
        /// and contains the position, or when its row is below FixedRows.
        /// </summary>
        private bool IsVisibleCorrectInitialVoxel(BlueprintDefinition bpdDef, Vector3 position)
        {
            return bpdDef.PreloadedCorrectVoxels != null
                   && Array.IndexOf(bpdDef.PreloadedCorrectVoxels, position) != -1
                   || position.y < BluePrintDefinition.FixedRows;
        }

        private bool IsVisibleFakeInitialVoxel(BlueprintDefinition bpDef, Vector3 position)
        {
            return bpDef.PreloadedFakeIncorrectVoxels != null
                   && Array.IndexOf(bpDef.PreloadedFakeIncorrectVoxels, position) != -1;
        }

        /// <summary>
        /// Adds the rules' screen modules and shows the HUD before play starts.
        /// </summary>
        public void PreChallengeStarting(GameplayScreen screen)
        {
            GameplayScreen = screen;
            ShowHud();
        }

        /// <summary>
        /// When the state is Paused, only the screen is stored. Otherwise the state moves to
        /// Starting and play resumes on a later frame.
        /// </summary>
        public void StartGame(GameplayScreen screen)
        {
            GameplayScreen = screen;
            if (GameStateData.State != GameplayState.Paused)
            {
                ChangeState(GameplayState.Starting);
                ResumeGame();
            }
        }

        public void SetColorsMenuInitialStock()
        {
            _colorsMenu = GameplayFacade.GetColorsMenu();
            SetInitialStock();
        }

        /// <summary>
        /// Refills all stock, then deducts the colours of voxels already in the model. Example:
        /// {red: 3, blue: 1} removes 3 red and 1 blue. The dictionary is used once and set to null,
        /// so a later call only refills.
        /// </summary>
        private void SetInitialStock()
        {
            _colorsMenu.ResetAllStock(false);
            if (_initialStockRemoval != null)
            {
                foreach (var key in _initialStockRemoval.Keys)
                {
                    _colorsMenu.RemoveVoxelsFromStock(key, _initialStockRemoval[key]);
                }
                _initialStockRemoval.Clear();
                _initialStockRemoval = null;
            }
        }

        /// <summary>
        /// Only cancels when paused and not exploding.
        /// </summary>
        public void OnBackToMain()
        {
            if (IsExploding || GameStateData.State != GameplayState.Paused)
            {
                return;
            }

            GameCanceled();
        }

        /// <summary>
        /// The counts include preloaded voxels. If any voxel is counted, removable voxels explode
        /// and the method waits 1 s; otherwise it waits a single frame. Stage challenges return to
        /// their island map, and other challenges return to the main state with an empty result.
        /// </summary>
        private IEnumerator ExitGame()
        {
            if (GameStateData.CurrentCorrectVoxels + GameStateData.CurrentIncorrectVoxels > 0)
            {
                IsExploding = true;
                foreach (var t in FloorVoxelsControllers) t.UpdateNode(true);
                ApplyBombExplosionToVoxels(false);
                yield return new WaitForSeconds(1f);
            }
            else
            {
                yield return null;
            }

            IGameStateParameter parameters = new GameStateMainParameters(EmptyChallengeResult.Create(LvlDefinition));
            if (LvlDefinition is StageChallengeDefinition)
            {
                var stageDef = LvlDefinition as StageChallengeDefinition;
                parameters = new GameStateIslandMapParameters(stageDef.Stage.Island.Id);
            }
            _onFinishGameCallback.Invoke(parameters);
        }

        /// <summary>
        /// Skipped with no data or when paused. When RulesManager.GameUpdate returns false, a rule
        /// has ended the game and GameFinish names which rule. Otherwise platform completion is
        /// checked, and OnFinishPlatform fires on every frame on which the counts match. OnUpdate
        /// is raised even on the frame that ended the game.
        /// </summary>
        public override void UpdateGame()
        {
            if (GameStateData == null || GameStateData.State == GameplayState.Paused) return;
            
            base.UpdateGame();
            GameStateData.AddElapsedTime(Time.deltaTime);
            UpdateHud();
            _gameplayTutorial.Update(GameStateData);
            _voxelStreak.Update(GameStateData);
            
            if (!RulesManager.GameUpdate(GameStateData))
            {
                OnRuleCompleted(RulesManager.GameFinish(GameStateData));
            }
            else
            {
                if (IsCurrentPlatformCompleted())
                {
                    OnFinishPlatform();
                }
            }
            OnUpdate();
        }

        private void ShowAlertMode()
        {
            _timeAlertMode = true;
            SetTimeAlertVisible(true, LevelContainer);
        }

        private void HideAlertMode()
        {
            _timeAlertMode = false;
            SetTimeAlertVisible(false, LevelContainer);
        }

        /// <summary>
        /// The gameplay screen may be missing, so it is checked; the camera is not. Showing the
        /// alert also runs the TimeAlert task on the container and switches the music to a clip
        /// loaded from Resources.
        /// </summary>
        private void SetTimeAlertVisible(bool visible, GameObject container)
        {
            if (GameplayFacade.GetGamePlayScreen() != null) GameplayFacade.GetGamePlayScreen().SetAlertVisible(visible);
            GameplayFacade.GetCamera().SetAlertVisible(visible);
            if (visible)
            {
                //Particle FX
                TaskConfiguredManager.Instance.Execute("TimeAlert", new TaskParams<GameObject>(container));
                
                //Sound
                AudioClip audioClip =
                    Resources.Load<AudioClip>(string.Format("{0}{1}", "AudioClips/Music/", "random_fast"));
                MonoBehaviourSingleton<MusicManager>.Instance.PlayMusic(audioClip, true, 1f, false, 0);
            }
        }

        /// <summary>
        /// Returns 0 when the rules contain no ChainedStreakRule.
        /// </summary>
        public int GetCurrentStreak()
        {
            var rule = RulesManager.GetRuleByType<ChainedStreakRule>();
            if (rule != null)
            {
                return rule.GetCurrentStreak();
            }

            return 0;
        }

        /// <summary>
        /// Example for the alert check: a limit of 0 means no limit, so the alert never shows. With
        /// a limit of 60 and 41 s elapsed, 19 ≤ 20 and the alert starts once.
        /// </summary>
        protected virtual void UpdateHud()
        {
            GameplayScreen.UpdateTexts();
            GameplayScreen.UpdateBtnBombState(GameStateData.HasAddedVoxels());
            if (!_timeAlertMode && GameStateData.TimeLimit > 0 && GameStateData.TimeLimit - GameStateData.TotalElapsedTime <= TimeAlertValue)
            {
                ShowAlertMode();
            }
        }

        public void StopGame()
        {
            ChangeState(GameplayState.Paused);
            SetInputEnabled(false);
        }

        /// <summary>
        /// WaitForSeconds(0) still yields, so Playing is set on a later frame. Every resume calls
        /// RulesManager.GameStart and OnStart again, including after OnAddTime.
        /// </summary>
        public void ResumeGame()
        {
            StartCoroutine(WaitAndResume(0f));
            EnableBackButton();
        }

        private IEnumerator WaitAndResume(float duration)
        {
            yield return new WaitForSeconds(duration);
            ChangeState(GameplayState.Playing);
            SetInputEnabled(true);
            RulesManager.GameStart(GameStateData);
            OnStart();
        }

        /// <summary>
        /// Bomb resets go back to Playing without calling GameStart or OnStart, so the rules are
        /// not started again.
        /// </summary>
        private IEnumerator WaitAndResumeFromBomb(float duration)
        {
            yield return new WaitForSeconds(duration);
            ChangeState(GameplayState.Playing);
            SetInputEnabled(true);
        }

        /// <summary>
        /// Always stops the game, hides the alert, releases touches and closes popups, then
        /// branches on the rule's result. WIN plays the win animation, LOSE shows the lose popup,
        /// and RESET restarts. Any other result leaves the game paused.
        /// </summary>
        protected virtual void OnRuleCompleted(IGameRule completedRule)
        {
            StopGame();
            HideAlertMode();
            MonoBehaviourSingleton<InputManager>.Instance.ReleaseAllTouches();
            MonoBehaviourSingleton<UIManager>.Instance.CloseAllPopups();
            Debug.Log("Result " + completedRule.GetRuleType());

            if (completedRule.GetRuleType() == RuleType.Result.WIN)
            {
                if(OnFinish != null) OnFinish();
                
                completedRule.SetEnabled(false);
                
                ChangeState(GameplayState.Finishing);
                GameplayScreen.HideModules();
                // Colours are reset at the win only when the autocolour rule asks for tinting.
                if (autoColor.TintUncolored)
                {
                    ResetVoxelColors();
                }
                
                PlayWinAnim();
            }
            else if (completedRule.GetRuleType() == RuleType.Result.LOSE)
            {
                if(OnFinish != null) OnFinish();
                ChangeState(GameplayState.Finishing);
                GameLost(completedRule);
            }
            else if (completedRule.GetRuleType() == RuleType.Result.RESET)
            {
                ChangeState(GameplayState.Restarting);
                RestartGame();
            }
        }

        /// <summary>
        /// Effect positions depend on the number of platforms across. Example: with 3 platforms and
        /// Height 20, the task gets (6, -5, 8) and (10, 9, 0). The camera's win animation callback
        /// leads to the win popup, while the HUD hides through a coroutine.
        /// </summary>
        private void PlayWinAnim()
        {
            var effects = GetVoxelsMaterials();
            
            UsherStrategy.ShowAllPlatforms();
            
            TaskConfiguredManager.Instance.Execute("FinishChallengeWon", new TaskParams<Vector3, Vector3, Transform, List<Material>, string>(new Vector3((UsherStrategy.NumWidthPlatforms - 1) * 5 -4, -5f, 8f),
                                                                          new Vector3((UsherStrategy.NumWidthPlatforms - 1) * 5, BluePrintDefinition.Height*.5f - 1, 0),
                                                                          LevelContainer.transform, effects, LvlDefinition.FinishAnimEffect));

            LvlDefinition.OnChallengeCompleted(true, false, GameStateData);
            
            GameplayFacade.GetCamera().AnimateGameWon(OnGameWonAnimFinished);
            GameplayScreen.ShowModelCollection(LvlDefinition);
            StartCoroutine(WaitAndHideHud(0.5f));
        }

        /// <summary>
        /// Zeroes the elapsed time before the full reset.
        /// </summary>
        private void RestartGame()
        {
            GameStateData.SetElapsedTime(0f);
            ResetAll();
        }

        /// <summary>
        /// Outer voxels keep their parent and only get their scale reset.
        /// </summary>
        protected override void SetupOuterVoxel(VoxelController controller, GameObject voxelGO, Vector3 position)
        {
            voxelGO.transform.localScale = Vector3.one;
        }

        /// <summary>
        /// Inner voxels are moved under the usher's container for their position.
        /// </summary>
        protected override void SetupInnerVoxel(VoxelController controller, GameObject voxelGO, Vector3 position)
        {
            voxelGO.transform.SetParent(UsherStrategy.GetInnerVoxelContainer(position));
            voxelGO.transform.localScale = Vector3.one;
        }

        /// <summary>
        /// For floor-start levels, a change at y = 0 updates the floor controller directly below
        /// it. That controller's node shows only while the voxel above is hidden.
        /// </summary>
        protected override void UpdateNeighbourNodes(IVoxelController controller)
        {
            base.UpdateNeighbourNodes(controller);
            
            if (LvlDefinition.StartFromFloor)
            {
                if (controller.GetPosition().y == 0)
                {
                    foreach (var t in FloorVoxelsControllers)
                    {
                        if (t.GetPosition() == controller.GetPosition() + Vector3.down) 
                        {
                            t.UpdateNode(!controller.IsVisible);
                            break;
                        }    
                    }
                }   
            }
        }

        /// <summary>
        /// Ignored unless playing, and ignored when a DisableDeleteVoxelRule exists. A correct
        /// voxel returns its current colour to stock. The erase event's flag is true for incorrect
        /// voxels, and the matching counter goes down last.
        /// </summary>
        protected override void OnRemoveVoxel(IVoxelController controller)
        {
            if (!IsPlaying || RulesManager.GetRuleByType<DisableDeleteVoxelRule>() != null)
            {
                return;
            }

            if (controller.IsCorrect)
            {
                _colorsMenu.ReturnVoxelToStock(((VoxelController)controller).CurrentColor);
            }
            
            controller.SetVisibility(false, true, "PlaceVoxel");
            
            int last_platform_finished = MapFacade.GetMaxIslandReachedIndex();
            MonoBehaviourSingleton<AnalyticsManager>.Instance.SendEvent(MetricEvents.EVENT_ERASED_VOXEL,
                                                          MetricsDataGenerator.DataForErasedVoxel(BluePrintDefinition.Id, last_platform_finished, AbstractFacade<PlayerFacade>.Instance.IsPlayerInTutorial(), LvlDefinition, !controller.IsCorrect));

            if (controller.IsCorrect)
            {
                RemoveCorrectCorrectVoxel(controller.GetPlatformId, controller.IsOuterVoxel, controller.Definition.IsOptional());
            }
            else
            {
                RemoveIncorrectVoxel();
            }
        }

        /// <summary>
        /// Creates the dictionary on first use, counts the voxel as correct, and adds one to its
        /// colour so that SetInitialStock later deducts it.
        /// </summary>
        private void InitialVoxelCreated(IVoxelController controller)
        {
            if (_initialStockRemoval == null)
            {
                _initialStockRemoval = new Dictionary<string, int>();
            }
            AddCorrectCorrectVoxel(controller.GetPlatformId, controller.IsObligatoryVoxel());
            if (!_initialStockRemoval.ContainsKey(controller.CurrentColor))
            {
                _initialStockRemoval.Add(controller.CurrentColor, 1);
            }
            else
            {
                _initialStockRemoval[controller.CurrentColor]++;
            }
        }

        /// <summary>
        /// A correct voxel raises the counters and takes its definition colour from stock. An
        /// incorrect voxel causes a glitch, counts an error, re-checks triggers, updates the HUD
        /// and sends an analytics event. OnVoxelPlaced is raised for both.
        /// </summary>
        protected override void VoxelCreated(IVoxelController controller)
        {
            if(controller.IsCorrect)
            {
                AddCorrectCorrectVoxel(controller.GetPlatformId, controller.IsObligatoryVoxel());
            }
            else
            {
                DoGlitch();
                AddIncorrectVoxel(((VoxelController)controller).transform);
                TriggersFacade.CheckTriggers();
                GameplayScreen.OnIncorrectVoxelPlaced();
                int last_platform_finished = MapFacade.GetMaxIslandReachedIndex();
                MonoBehaviourSingleton<AnalyticsManager>.Instance.SendEvent(MetricEvents.EVENT_ADD_MISSPLACED_VOXEL,
                                                              MetricsDataGenerator.DataForMissplacedVoxel(
                                                                  BluePrintDefinition.Id, last_platform_finished,
                                                                        AbstractFacade<PlayerFacade>.Instance
                                                                                      .IsPlayerInTutorial(),
                                                                                                            LvlDefinition));
            }


            if (controller.IsCorrect)
            {
                _colorsMenu.RemoveVoxelFromStock(controller.Definition.Color);
            }

            OnVoxelPlaced(controller as VoxelController);
        }

        /// <summary>
        /// The streak and HUD feedback only apply while Playing. Each platform's entry is created
        /// at 0 the first time it is used, then incremented.
        /// </summary>
        private void AddCorrectCorrectVoxel(string platformId, bool isObligatory)
        {
            if (GameStateData.State == GameplayState.Playing)
            {
                GameStateData.CorrectVoxelsStreak++;
                GameplayScreen.OnCorrectVoxelPlaced();
            }

            GameStateData.CurrentCorrectVoxels++;

            if (isObligatory)
            {
                GameStateData.CurrentCorrectObligatoryVoxels++;
            }

            if (!GameStateData.CurrentCorrectVoxelsPerPlatofrm.ContainsKey(platformId))
            {
                GameStateData.CurrentCorrectVoxelsPerPlatofrm.Add(platformId, 0);
            }
            
            GameStateData.CurrentCorrectVoxelsPerPlatofrm[platformId] ++;
        }

        /// <summary>
        /// Expects the platform entry made by AddCorrectCorrectVoxel. The obligatory count drops
        /// only for outer voxels that are not optional.
        /// </summary>
        private void RemoveCorrectCorrectVoxel(string platformId, bool isOuterVoxel, bool isOptional)
        {
            GameStateData.CurrentCorrectVoxels--;
            GameStateData.CurrentCorrectVoxelsPerPlatofrm[platformId]--;
            if (isOuterVoxel && !isOptional)
            {
                GameStateData.CurrentCorrectObligatoryVoxels--;
            }
        }

        /// <summary>
        /// Any incorrect voxel breaks the streak. TotalErrorsCount only ever rises here, while
        /// CurrentIncorrectVoxels goes down on removal.
        /// </summary>
        private void AddIncorrectVoxel(Transform voxelTranform)
        {
            GameStateData.ResetCorrectVoxelStreak();
            GameStateData.CurrentIncorrectVoxels++;
            GameStateData.TotalErrorsCount++;
            GameStateData.LastIncorrectVoxel = voxelTranform;
        }

        private void RemoveIncorrectVoxel()
        {
            GameStateData.CurrentIncorrectVoxels--;
        }

        /// <summary>
        /// Looks up the glitch component on first use and caches it.
        /// </summary>
        private void DoGlitch()
        {
            if (_cubeErrorGlicth == null)
            {
                _cubeErrorGlicth = GetComponent<GlitchMaterialBehaviour>();
            }

            _cubeErrorGlicth.DoGlitch();
        }

        /// <summary>
        /// Only acts when paused and not exploding. It counts the bomb and re-checks triggers
        /// before the base behaviour runs.
        /// </summary>
        public override void OnBombPressed()
        {
            if (IsExploding || GameStateData.State != GameplayState.Paused) return;
            
            GameStateData.AddBomb();
            TriggersFacade.CheckTriggers();

            base.OnBombPressed();
        }

        /// <summary>
        /// ApplyBombExplosionToVoxels rebuilds _initialStockRemoval from the locked voxels, so
        /// SetInitialStock must come after it to deduct their colours. The fade and finalize
        /// coroutines run together, and finalize waits for the fade.
        /// </summary>
        protected override void ResetAll()
        {
            GameplayScreen.Reset();
            GameStateData.Reset();
            _voxelStreak.Reset();
            
            foreach (var t in FloorVoxelsControllers) t.UpdateNode(true);

            ApplyBombExplosionToVoxels(false);
            
            // Reestablishes the starting stock of colors
            SetInitialStock();
            _colorsMenu.RefreshStock();

            StartCoroutine(MakeColorsInvisible());
            StartCoroutine(FinalizeExplosionMode());
        }

        /// <summary>
        /// Explodes removable voxels, or all voxels when forced. Each surviving colour starts at 0
        /// and is incremented once per voxel, so two locked reds end at 2. Glitch voxels are
        /// destroyed and their list is cleared.
        /// </summary>
        private void ApplyBombExplosionToVoxels(bool forceExplosion)
        {
            IsExploding = true;
            _initialStockRemoval = new Dictionary<string, int>();
            foreach (var voxelController in MatrixHelper.GetElements(VoxelsControllersMatrix))
            {
                if (voxelController.CanBeRemoved || forceExplosion)
                {
                    voxelController.ReceiveBombExplotion();
                }
                else
                {
                    if (!_initialStockRemoval.ContainsKey(voxelController.CurrentColor))
                    {
                        _initialStockRemoval.Add(voxelController.CurrentColor, 0);
                    }
                    _initialStockRemoval[voxelController.CurrentColor]++;
                }
            }

            if (_glitchVoxelController != null)
            {
                foreach (var v in _glitchVoxelController)
                {
                    Object.Destroy(v.gameObject);
                }
                _glitchVoxelController.Clear();
            }
        }

        /// <summary>
        /// Waits ExplosionTimer and then for the fade to end. It restores the starting counts,
        /// clears incorrect voxels, restores full alpha, and resumes 0.1 s later.
        /// </summary>
        private IEnumerator FinalizeExplosionMode()
        {
            yield return new WaitForSeconds(ExplosionTimer);

            while (!_alreadyInvisible)
            {
                yield return null;
            }
            
            IsExploding = false;
            GameplayScreen.SetTimePause(IsExploding);
            GameStateData.AddResetGame();
            GameStateData.SetCorrectVoxels(_startingDefaultVoxels);
            GameStateData.CurrentCorrectObligatoryVoxels = _startingDefaultObligatoryVoxels;
            GameStateData.SetIncorrectVoxels(0);
            
            SetVoxelsAlpha(255);
            StartCoroutine(WaitAndResumeFromBomb(0.1f));
        }

        /// <summary>
        /// Staggers the hiding: the character after the delay, then the colours menu and info UI
        /// 0.5 s later.
        /// </summary>
        private IEnumerator WaitAndHideHud(float delay)
        {
            yield return new WaitForSeconds(delay);
            GameplayScreen.HideCharacter();
            yield return new WaitForSeconds(0.5f);
            _colorsMenu.Hide(true);
            GameplayScreen.HideGameInfoUi(true);
        }

        /// <summary>
        /// Adds one screen module for each rule that names one.
        /// </summary>
        private void ShowHud()
        {
            foreach (var rule in RulesManager.Rules)
            {
                if (rule.GetScreenModuleName() != null)
                    GameplayScreen.AddScreenModule(rule.GetScreenModuleName());
            }
            StartCoroutine(WaitAndShowHud(0f));
        }

        private IEnumerator WaitAndShowHud(float delay)
        {
            yield return new WaitForSeconds(delay);
            _colorsMenu.Show();
            GameplayScreen.ShowGameInfoUI(true);
        }

        /// <summary>
        /// The win popup has two exits: place the model (base building) or continue (finish
        /// callback). It opens only after ShowAds finishes. Unless the camera_ar feature is on, the
        /// built model hides 0.25 s later.
        /// </summary>
        private void OnGameWonAnimFinished()
        {
            LvlDefinition.OnGameWonAnimFinished();
            var parameters = new WinPopupParameters
            {
                BpDef = BluePrintDefinition,
                OnPlace = GoToBaseBuilding,
                OnContinue = OnGameWonPopupClosed
            };

            ShowAds(()=> LvlDefinition.ShowWinPopup(parameters));
            GameplayScreen.DisableBannerBackground();
            ChangeState(GameplayState.Won);
            if (!AbstractFacade<FeatureService>.Instance.IsFeatureEnable("camera_ar"))
            {
                StartCoroutine(HideCreatedModelWhenPopupOpens());
            }
            
        }

        /// <summary>
        /// Checks run in order. Pending ads show a rewarded video. If the level wants no ad,
        /// onClose runs. If no interstitial is available, a not-ready event is sent and onClose
        /// runs. If showing fails, onClose runs. Only a successful show hands onClose to the ads
        /// manager and sends the shown event.
        /// </summary>
        private void ShowAds(Action onClose)
        {
            if (PlayerHasPendingAds())
            {
                ShowVideoReward(LvlDefinition, onClose);
                return;
            }

            if (!ShouldShowAd())
            {
                onClose();
                return;
            }

            if (!IsAdAvailable())
            {
                SendInterstitialNotReadyEvent();
                onClose();
                return;
            }
            
            if (!_adsManager.ShowInsterstitial("interstitial{platform}",onClose))
            {
                onClose();
                return;
            }

            SendInterstitialEvent();
        }

        private void SendInterstitialEvent()
        {
            if (AbstractFacade<FeatureService>.Instance.IsInterstitialAdsEnabled())
            {
                MonoBehaviourSingleton<AnalyticsManager>.Instance.SendEvent(MetricEvents.EVENT_MON_INTERSTITITAL,
                                                              MetricsDataGenerator.DataForIntersititalShown(
                                                                  LvlDefinition.ModelType));
            }
            
        }

        private void SendInterstitialNotReadyEvent()
        {
            if (AbstractFacade<FeatureService>.Instance.IsInterstitialAdsEnabled())
            {
                MonoBehaviourSingleton<AnalyticsManager>.Instance.SendEvent(MetricEvents.EVENT_MON_INTERSTITIAL_NOT_READY,
                                                                            MetricsDataGenerator.DataForIntersititalShown(LvlDefinition.ModelType));
            }
        }

        private bool IsAdAvailable()
        {
            return AbstractFacade<FeatureService>.Instance.IsInterstitialAdsEnabled() && _adsManager.HasInterstitial("interstitial{platform}");
        }

        /// <summary>
        /// Without a loaded video, onClose runs at once, as it does when the show call returns
        /// false. Otherwise the callback given to the show runs onClose, records the watched video,
        /// lowers the pending-ads count and requests the next video.
        /// </summary>
        private void ShowVideoReward(ChallengeDefinition challengeDefinition, Action onClose)
        {
            Action onWatchedVideo = () =>
            {
                MonoBehaviourSingleton<AnalyticsManager>.Instance.SendEvent(MetricEvents.EVENT_WATCHED_VIDEO_REWARD,
                                                           MetricsDataGenerator.DataForVideoAddOffer(challengeDefinition, VIDEO_REWARD_PLACEMENT));
                GameInstances.commandsManager.DecreasePendentAds();
            };

            if (!_adsManager.HasVideoReward(VIDEO_REWARD_PLACEMENT))
            {
                onClose();
                return;
            }

            var showOnCloseSucceed = _adsManager.ShowVideoReward(VIDEO_REWARD_PLACEMENT,()=>
            {
                onClose();
                onWatchedVideo();
                _adsManager.RequestVideoReward(VIDEO_REWARD_PLACEMENT);
            });

            if (!showOnCloseSucceed)
            {
                onClose();
            }
        }
        
        private bool ShouldShowAd()
        {
            return LvlDefinition.ShouldShowAd();
        }
        
        /// <summary>
        /// Hides the voxel container and platform once the popup has had time to open.
        /// </summary>
        private IEnumerator HideCreatedModelWhenPopupOpens()
        {
            yield return new WaitForSeconds(0.25f);
            this.UsherStrategy.GetVoxelsContainer(Vector3.zero).gameObject.SetActive(false);
            this.UsherStrategy.GetPlatformController().Hide();
        }

        /// <summary>
        /// Stops every coroutine, including a pending resume, and reports the challenge as
        /// cancelled. After the ads, input is turned back on at once, while the HUD buttons are
        /// hidden and ExitGame starts only after the server wait.
        /// </summary>
        private void GameCanceled()
        {
            StopAllCoroutines();
            LvlDefinition.OnChallengeCompleted(false, true, GameStateData);

            Action onClose = () =>
            {
                ExecuteOnSuccess(() =>
                {
                    GameplayScreen.HideHudButtons();
                    StartCoroutine(ExitGame());
                });

                SetInputEnabled(true);
            };

            ShowAds(onClose);
        }

        /// <summary>
        /// With pending ads, LosePopup is set only when the rewarded video closes.
        /// </summary>
        private void GameLost(IGameRule rule)
        {
            //Close popups before showing the lose popup.
            MonoBehaviourSingleton<UIManager>.Instance.CloseAllPopups();

            var popup = ShowLosePopup(new LosePopupParameters(LvlDefinition, rule, OnGameLostPopupClosed, GameModeController.GameMechanicName));
            if (PlayerHasPendingAds())
            {
                ShowVideoReward(LvlDefinition, () => LosePopup = popup);
            }
            else
            {
                LosePopup = popup;
            }
        }

        private LosePopup ShowLosePopup(LosePopupParameters parameters)
        {
            return MonoBehaviourSingleton<UIManager>.Instance.ShowPopup(
                "LosePopup", parameters, UIPopupShowMode.CLOSE_OTHERS) as LosePopup;
        }

        /// <summary>
        /// OK adds time and resumes; any other result explodes the model and leaves.
        /// </summary>
        private void OnGameLostPopupClosed(UIPopup popup, UIPopupResult result)
        {
            if (result == UIPopupResult.OK)
            {
                OnAddTime();
            }
            else
            {
                OnExplosionAndBackToMainMenu();
            }
        }

        /// <summary>
        /// Adds one extension and recomputes the limit. Normal music replaces the alert track.
        /// Because OnRuleCompleted cleared alert mode, the alert can fire again.
        /// </summary>
        private void OnAddTime()
        {
            GameStateData.TimeExtensionsCount++;
            SetupTimeRules();

            AudioClip audioClip =
                Resources.Load<AudioClip>(string.Format("{0}{1}", "AudioClips/Music/", "random"));
            MonoBehaviourSingleton<MusicManager>.Instance.PlayMusic(audioClip, true, 1f, false, 0);
            ResumeGame();
        }

        /// <summary>
        /// A forced explosion also destroys the locked voxels. OnGameOver follows after
        /// ExplosionTimer.
        /// </summary>
        private void OnExplosionAndBackToMainMenu()
        {
            IsExploding = true;
            GameplayScreen.OnGameLostExplosionMode();
            ApplyBombExplosionToVoxels(true);
            StartCoroutine(OnGameOverFinalizeExplosion());
        }

        private IEnumerator OnGameOverFinalizeExplosion()
        {
            yield return new WaitForSeconds(ExplosionTimer);
            OnGameOver();
        }

        /// <summary>
        /// Marks the game lost, reports it, and after ads and the server wait passes the game-over
        /// parameters to the finish callback.
        /// </summary>
        private void OnGameOver()
        {
            ChangeState(GameplayState.Lost);
            LvlDefinition.OnChallengeCompleted(false, false, GameStateData);
            SetInputEnabled(true);

            Action onClose = () =>
            {
                ExecuteOnSuccess(() =>
                {
                    _onFinishGameCallback(LvlDefinition.GetGameOverParameters(_userPrevXp));
                });
            };

            ShowAds(onClose);
        }

        /// <summary>
        /// Continue from the win popup: re-enable input, then finish with the win parameters once
        /// the server responds.
        /// </summary>
        private void OnGameWonPopupClosed()
        {
            SetInputEnabled(true);
            ExecuteOnSuccess(() => _onFinishGameCallback(LvlDefinition.GetGameWonParameters(_userPrevXp)));
        }

        /// <summary>
        /// Builds the win parameters with the blueprint id before the wait, then hands them to the
        /// base-building callback.
        /// </summary>
        private void GoToBaseBuilding()
        {
            var parameters = LvlDefinition.GetGameWonParameters(_userPrevXp, BluePrintDefinition.Id);
            ExecuteOnSuccess(() => _onGotobaseBuilding(parameters));
        }

        private void SetInputEnabled(bool inputEnabled)
        {
            TaskConfiguredManager.Instance.Execute("SetInputEnabled", new TaskParams<bool>(inputEnabled));
        }

        /// <summary>
        /// Unity's bool conversion is false for a destroyed object, so no coroutine starts on one.
        /// </summary>
        private void ExecuteOnSuccess(Action action)
        {
            if (this)
            {
                StartCoroutine(WaitSuccessAndExecute(action));
            }
        }

        /// <summary>
        /// Shows the wait blocker and polls WaitServerResponse once per frame until it clears.
        /// </summary>
        private IEnumerator WaitSuccessAndExecute(Action action)
        {
            MonoBehaviourSingleton<UIManager>.Instance.SetWaitBlockerVisibility(true);
            while (LvlDefinition.WaitServerResponse) yield return null;
            MonoBehaviourSingleton<UIManager>.Instance.SetWaitBlockerVisibility(false);
            action();
        }

        public virtual List<string> GetPaletteOrder()
        {
            return VoxelModelService.GetColorOrderByAparition(VoxelsDefinitionMatrix, BluePrintDefinition);
        }

       

        private static bool PlayerHasPendingAds()
        {
            return GameInstances.pendingAdsService.HasPendingAds();
        }

        /// <summary>
        /// Scans by row, then x, then z, and places the first hidden controller that is on row 0 or
        /// touches a visible voxel. Empty matrix cells are skipped. Example: on an empty model with
        /// a controller at (0, 0, 0), that cell is placed.
        /// </summary>
        public void PlaceFirstAvailableVoxel()
        {
            int width = BluePrintDefinition.Width;
            int height = BluePrintDefinition.Height;
            int depth = BluePrintDefinition.Depth;

            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    for (int z = 0; z < depth; z++)
                    {
                        var controller = _matrixHelper.GetElement(ControllersMatrix, x, y, z);
                        if (controller != null && !controller.IsVisible)
                        {
                            if (!controller.HasVisibleNeighbor() && controller.GetPosition().y != 0)
                            {
                                continue;
                            }
                            CreateVoxel(new Vector3(x, y, z));
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Ignored during an explosion. It shows the controller with the PlaceVoxel effect and
        /// counts it like a player placement.
        /// </summary>
        public void CreateVoxel(Vector3 position)
        {
            if (IsExploding)
            {
                return;
            }

            var voxelController = MatrixHelper.GetElement(VoxelsControllersMatrix, position);
            voxelController.SetVisibility(true, true, "PlaceVoxel");
            VoxelCreated(voxelController);
        }

        public void CreateBurstVoxel(Vector3 position)
        {
            if (IsExploding)
            {
                return;
            }

            var voxelController = MatrixHelper.GetElement(VoxelsControllersMatrix, position);
            voxelController.SetVisibility(true, true, "PlaceBurstVoxel");
            VoxelCreated(voxelController);
        }

        /// <summary>
        /// A temporary voxel tweens from a random offset to the target and is then destroyed for a
        /// burst voxel. That burst voxel is dropped if an explosion is running when it arrives.
        /// </summary>
        public void CreateFlyingVoxel(Vector3 position, float duration)
        {
            var voxel = CreateVoxelGameObject(position);
            voxel.controller.cubeOK.gameObject.SetActive(true);

            voxel.voxelGO.transform.localPosition = GetFlyingStartPosition(position);

            TweenPosition.Begin(voxel.voxelGO, duration, position).SetOnFinished(()=>
            {
                Object.Destroy(voxel.voxelGO);
                CreateBurstVoxel(position);
            });
        }

        /// <summary>
        /// Cells in the left half get an x offset of 5 to 10 units on the negative side, and others
        /// on the positive side. z works the same way, and y is always 5 to 10 up. Example: Width
        /// 10 and x = 3 gives 3 &lt; 5, so the voxel starts to the left.
        /// </summary>
        private Vector3 GetFlyingStartPosition(Vector3 position)
        {
            var extraXPosition = position.x < BluePrintDefinition.Width*.5f ? UnityEngine.Random.Range(-5f, -10f) : UnityEngine.Random.Range(5f, 10f);
            var extraYPosition = UnityEngine.Random.Range(5f, 10f);
            var extraZPosition = position.z < BluePrintDefinition.Depth*.5f ? UnityEngine.Random.Range(-5f, -10f) : UnityEngine.Random.Range(5f, 10f);
            var result = position + new Vector3(extraXPosition, extraYPosition, extraZPosition);
            return result;
        }

        /// <summary>
        /// Needs GameStateData from InitializeVoxelModel. It applies the mode's extra-time
        /// percentage through SetupTimeRules.
        /// </summary>
        public void SetGameMode(GameModeControllerBase gameModeController)
        {
            GameModeController = gameModeController;
            GameStateData.SetGameMode(GameModeController.GameMechanicName);

            SetupTimeRules();
        }


        public void ShowNodesView()
        {
            foreach (var controller in MatrixHelper.GetElements(ControllersMatrix))
            {
                controller.ShowNodesView();
            }

            foreach (var floorController in FloorVoxelsControllers)
            {
                floorController.ShowNodesView();
            }
        }

        public void HideNodesView()
        {
            foreach (var controller in MatrixHelper.GetElements(ControllersMatrix))
            {
                controller.HideNodesView();
            }

            foreach (var floorController in FloorVoxelsControllers)
            {
                floorController.HideNodesView();
            }
        }

        /// <summary>
        /// Created on first use. The bomb explosion destroys and clears these voxels.
        /// </summary>
        private List<VoxelController> _glitchVoxelController;

        /// <summary>
        /// Expects a definition at the position and keeps the created voxel so the next explosion
        /// can destroy it.
        /// </summary>
        public VoxelController CreateGlitchVoxel(Vector3 position)
        {
            if (_glitchVoxelController == null)
            {
                _glitchVoxelController = new List<VoxelController>();
            }

            VoxelDefinition voxelDef = MatrixHelper.GetElement(VoxelsDefinitionMatrix, position);
            DoGlitch();
            VoxelController v = CreteGlitchStormVoxel(voxelDef, voxelDef.Position, true, true, true);
            _glitchVoxelController.Add(v);

            return v;
        }
        /// <summary>
        /// Goes through OnRemoveVoxel, so the Playing and delete-rule guards still apply.
        /// </summary>
        public void ForceRemoveVoxel(Vector3 position)
        {
            VoxelController voxel = MatrixHelper.GetElement(ControllersMatrix, position);
            OnRemoveVoxel(voxel);
        }

        /// <summary>
        /// A platform with no entry counts as 0, so it only reads as completed if its total is also
        /// 0.
        /// </summary>
        private bool IsCurrentPlatformCompleted()
        {
            int platformVoxels = 0;

            if (GameStateData.CurrentCorrectVoxelsPerPlatofrm.ContainsKey(UsherStrategy.CurrentPlatformId()))
            {
                platformVoxels = GameStateData.CurrentCorrectVoxelsPerPlatofrm[UsherStrategy.CurrentPlatformId()];
            }

            var maxPlatformVoxels = UsherStrategy.CurrentPlatformTotalVoxels();
            return platformVoxels == maxPlatformVoxels;
        }

        private void OnFinishPlatform()
        {
            TaskConfiguredManager.Instance.Execute("ChangePlatform", new TaskParams());
        }

        public void ShowNextPlatform()
        {
            UsherStrategy.ShowNextPlatform();
        }

        public void ShowAllPlatforms()
        {
            UsherStrategy.ShowAllPlatforms();
        }

        private void EnableBackButton()
        {
            GameplayScreen.ShowHudButtons();
        }

        /// <summary>
        /// Raises OnFinish before destroying the object.
        /// </summary>
        public void Dispose()
        {
            OnFinish();
            Destroy(gameObject);
        }

        /// <summary>
        /// Material alpha is changed through the shared TextureChanger, so it is put back to 255
        /// for every palette colour when this object goes away.
        /// </summary>
        protected override void OnDestroy()
        {
            foreach (string colstr in BluePrintDefinition.Palette)
            {
                ChangeAlphaToMaterial(colstr, 255);
            }
            
            _gameplayTutorial.Remove();
            
            base.OnDestroy();
            
            if(OnDispose != null) OnDispose();

            Destroy(gameObject);
        }

        /// <summary>
        /// After 0.75 s, alpha drops by 4 about every 1/60 s from 255: 251, 247, and so on down to
        /// 3, then clamps to 0. That takes 64 steps, roughly 1.07 s.
        /// </summary>
        private IEnumerator MakeColorsInvisible()
        {
            _alreadyInvisible = false;
            yield return new WaitForSeconds(0.75f);
            int alpha = 0xff;

            while (alpha > 0)
            {
                yield return new WaitForSeconds(1f / 60f);
                alpha = Math.Max(0, alpha - 4);
                SetVoxelsAlpha(alpha);
            }
            _alreadyInvisible = true;
        }

        protected void ResetVoxelColors()
        {
            VoxelModelService.ResetVoxelsColor(ControllersMatrix, FloorVoxelsControllers);
            UsherStrategy.GetPlatformController().SetAlpha(1f);
        }

        private void ChangeAlphaToMaterial(string colstr, byte alpha)
        {
            TextureChanger.Instance.ChangeAlphaToMaterial(colstr, alpha);
        }

        private List<Material> GetVoxelsMaterials()
        {
            return TextureChanger.Instance.GetVoxelsMaterials();
        }

        /// <summary>
        /// Each palette colour has a base material and a node material with the node prefix, and
        /// both get the same alpha.
        /// </summary>
        private void SetVoxelsAlpha(int alpha)
        {
            foreach (string colstr in BluePrintDefinition.Palette)
            {
                TextureChanger.Instance.ChangeAlphaToMaterial(colstr, (byte)alpha);
                TextureChanger.Instance.ChangeAlphaToMaterial(
                    TextureChanger.PREFIX_NODE + colstr, (byte)alpha);
            }
        }

        /// <summary>
        /// Each fake voxel goes through OnRemoveFakeVoxel, so counters and analytics update as for
        /// a manual erase.
        /// </summary>
        public void RemoveFakeIncorrectVoxels()
        {
            _fakeIncorrectVoxels.ForEach(OnRemoveFakeVoxel);
        }

        public void RemoveTutorials()
        {
            _gameplayTutorial.Remove();
        }

        public delegate void GameStartEventHandler();
        public delegate void GameUpdateEventHandler();
        public delegate void GameFinishEventHabdler();
        public delegate void OnDisposeEventHabdler();
        public delegate void VoxelPlacedEventHabdler(VoxelController controller);
        
        #region COLORLESS_MODE

        /// <summary>
        /// Maps a colour name to the number of voxels to deduct from stock. InitialVoxelCreated or
        /// a bomb explosion fills it, and SetInitialStock uses it up and sets it to null.
        /// </summary>
        private Dictionary<string, int> _initialStockRemoval;
        
        public void StartColorless(float duration, Action onFinish)
        {
            SwitchColorless();
            StartCoroutine(StopColorless(duration, onFinish));
        }
        
        /// <summary>
        /// Turns auto colour on without tinting at the win, then switches the menu to colorless,
        /// highlighting all nodes.
        /// </summary>
        private void SwitchColorless()
        {
            autoColor = new AutocolorRule(true, false);
            _colorsMenu.SwitchToColorless(HighlightAllNodes);
        }

        /// <summary>
        /// After the delay, the menu switches back. Only when that finishes is the level's normal
        /// autocolour restored and onFinish called.
        /// </summary>
        private IEnumerator StopColorless(float delay, Action onFinish)
        {
            yield return new WaitForSeconds(delay);
            _colorsMenu.SwithFromColorless(ResetAllNodes, () =>
            {
                autoColor = GetAutoColor();
                onFinish();
            });
        }
        private bool autoSwitched;
        #endregion
    }
}
