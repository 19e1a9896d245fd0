/*
 * Runs the base-building game state. On entry it creates helpers and starts the base music; on the
 * first update it additively loads the "BaseBuildingMap" scene, prefetches the blueprints of
 * occupied spots, then shows the main screen and hooks map taps. Placing a model needs both an
 * item and a spot: inventory selection and map taps fill _itemToPlace and _spotControllerToPlace
 * in either order, and whichever arrives second triggers placement. Parameters set before entry
 * can carry a model to place at once, a free-mode result to animate, and a challenge result read
 * by GetLastHypercubeModelWon.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Garvotor.UI;
using Garvotor.Utils;
using Game.Appboy.Model;
using Game.Base;
using Game.Blueprints;
using Game.Data.Challenge;
using Game.Data.Player.Base;
using Game.Facades;
using Game.GameData;
using Game.Logic;
using Game.Logic.Gameplay.GameModes;
using Game.Map;
using Game.Metrics;
using Game.PlayerData;
using Game.Sound;
using Game.UI;
using Game.Utils;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameStateBaseBuilding : GameStateLogic, IGameStateParametrizable, IGameStateMain
{
    /// <summary>
    /// Seconds after the last collect during which a map tap does not open the inventory.
    /// </summary>
    private const float COLLECT_TAP_COOLDOWN_TIME = 1.5f;
    private string _itemToPlace;
    private Game.Base.BaseSpotController _spotControllerToPlace;
    private PostGameplayAnimationService _animationsService;
    private GameStateMainParameters _gameStateParameters;
    private MainStateHelper _cheatHelper;
    private float _lastCollectTime;

    public MainScreenActions Actions { get; private set; }
    public BaseBuildingMapController MapController { get; set; }
    public bool PostChallengeActionsFinished
    {
        get { return _animationsService.PostChallengeActionsFinished; }
    }

    public bool PostChallengeActionsStarted
    {
        get { return _animationsService.PostChallengeActionsStarted; }
    }

    private UIManager UIManager
    {
        get { return MonoBehaviourSingleton<UIManager>.Instance; }
    }

    private GameLogic GameLogic
    {
        get { return MonoBehaviourSingleton<GameLogic>.Instance; }
    }

    private readonly ChallengeNavigationService _challengeNavigationService =
        new ChallengeNavigationService();
    
    private InventoryFacade InventoryFacade
    {
        get { return AbstractFacade<InventoryFacade>.Instance; }
    }

    protected override void Initialize()
    {
        Actions = new MainScreenActions(this, _challengeNavigationService);
    }

    public void SetGameStateParameters(IGameStateParameter parameter)
    {
        // The as cast leaves the field null for any other parameter type, and every later read of
        // it is guarded by a null check.
        _gameStateParameters = parameter as GameStateMainParameters;
    }

    protected override void OnEnterState()
    {
        base.OnEnterState();
        _cheatHelper = new MainStateHelper();
        _animationsService = new PostGameplayAnimationService();
        AudioClip clip = Resources.Load<AudioClip>(string.Format("{0}{1}", "AudioClips/Music/", "base"));
        MonoBehaviourSingleton<MusicManager>.Instance.PlayMusic(clip, true, 1.0f, true, 2.0f);
    }

    protected override void OnUpdateState()
    {
        // Acts only on the update where stateUpdatesCount equals 1, so the scene load and newsfeed
        // refresh start once rather than every frame.
        if (stateUpdatesCount != 1)
            return;
        
        AsyncOperation operation = SceneManager.LoadSceneAsync("BaseBuildingMap", LoadSceneMode.Additive);
        GameInstances.coroutineRunner.StartCoroutine(OnBaseBuildingLoaded(operation));
        MonoBehaviourSingleton<AppboyManager>.Instance.RefreshNewsfeeds();
    }
    
    private IEnumerator OnBaseBuildingLoaded(AsyncOperation operation)
    {
        while(!operation.isDone)
            yield return null;
        
        // Spots without a blueprint are skipped, and the coroutine waits for the whole batch so
        // the main screen appears only after these blueprints are fetched.
        var baseBlueprints = Game.PlayerData.Player.Instance.Base.GetSpots()
            .Where(s => s.BlueprintId != null)
            .Select(s => s.BlueprintId).ToList();
        
        yield return MonoBehaviourSingleton<BlueprintsManager>.Instance.GetBlueprints(baseBlueprints);

        OnBluerptinsCacheComplete();
    }
    
    private void OnBluerptinsCacheComplete()
    {
        MonoBehaviourSingleton<AnalyticsManager>.Instance.SendEvent(MetricEvents.EVENT_NAV_VIEW_BASE);
        Actions.ShowMainScreen();
        MapCreated();
    }

    /// <summary>
    /// MapController must already be assigned through its public setter when this runs. A
    /// ModelToPlaceId in the parameters puts the state straight into placement.
    /// </summary>
    private void MapCreated()
    {
        _animationsService.SetMapController(MapController);
        MapController.InitMapScroll(OnMapTap, false);
        ExecutePostFreemodeAnimations();
        var modelToPlaceId = (_gameStateParameters != null) ? _gameStateParameters.ModelToPlaceId : null;
        if (modelToPlaceId != null)
        {
            OnItemSelectedForPlace(modelToPlaceId);    
        }
    }
    
    private void ExecutePostFreemodeAnimations()
    {
        if (!HasFreeModeResult())
            return;
        
        // Plays the reward animation only when the free-mode blueprint is not already placed as a
        // personal item.
        if (!AbstractFacade<InventoryFacade>.Instance.IsPersonalItemPlaced(_gameStateParameters.FreeModeResult.BlueprintId))
            _animationsService.ExecuteFreeModeRewardAnimation(_gameStateParameters.FreeModeResult, "BaseFreeModeRewardAnimation");
    }
    
    private bool HasFreeModeResult()
    {
        return _gameStateParameters != null && _gameStateParameters.FreeModeResult != null;
    }
    
    private bool HasChallengeResult()
    {
        return _gameStateParameters != null && _gameStateParameters.ChallengeResult != null;
    }

    protected override void OnExitState()
    {
        // _cheatHelper is created in OnEnterState, so exiting relies on the state having been
        // entered.
        _cheatHelper.Destroy();
        SceneManager.UnloadSceneAsync("BaseBuildingMap");
    }

    private void OnMapTap(BaseSpotController spotController)
    {
        // The tapped spot is recorded first. With no item chosen, the inventory opens in LOCATE
        // mode; with an item and a non-null spot, the item is placed at once.
        _spotControllerToPlace = spotController;
        if (_itemToPlace == null)
            TryOpenInventoryForItemSelection();
        else if(_spotControllerToPlace != null)
            PlaceItem();
    }
    
    public bool IsCollecting
    {
        // Example: a collect at 10.0 and a tap at 11.0 give 1.0 < 1.5, so the tap is ignored; a
        // tap at 11.6 opens the inventory.
        get { return Time.fixedTime - _lastCollectTime < COLLECT_TAP_COOLDOWN_TIME; }
    }
    
    private void TryOpenInventoryForItemSelection()
    {
        if (IsCollecting)
            return;

        OpenInventory(InventorySelectionState.LOCATE);
    }

    private void PlaceItem()
    {
        // After placing, the screen returns to IDLE and both pending values are cleared, so the
        // next tap starts over.
        PlaceItem(_itemToPlace, _spotControllerToPlace);
        SetBaseScreenMode(BaseBuildingScreen.MainScreenMode.IDLE);
        _itemToPlace = null;
        _spotControllerToPlace = null;
    }

    public void PlaceItem(string blueprint, BaseSpotController spotController)
    {
        var item = InventoryFacade.GetItemByModelId(blueprint);
        spotController.PlaceItem(item);
        // The handler is added after PlaceItem and removed in OnModelPlaced, so it runs once per
        // placement and then leaves selection mode.
        spotController.modelPlacedHandler += OnModelPlaced;
    }
    
    private void OnModelPlaced(BaseSpotController spotController)
    {
        spotController.modelPlacedHandler -= OnModelPlaced;
        SetMapSelectionState(false);
    }

    private void OpenInventory(InventorySelectionState state)
    {
        MonoBehaviourSingleton<UIManager>.Instance.ShowPopup("InventoryPopup", new InventoryPopUpParamenters(state), UIPopupShowMode.SHOW_ONLY_AFTER_PREVIOUS_CLOSE);
    }

    public void SetMapSelectionState(bool isPlacingModel)
    {
        // When placement is requested without a chosen item, the first inventory item with
        // Quantity above zero is used. Example: items with quantities 0 and 2 pick the second; if
        // none has stock, _itemToPlace stays null and the screen goes to IDLE instead of EDITING.
        if (isPlacingModel && _itemToPlace == null)
        {
            var availableItem = InventoryFacade.GetItems().FirstOrDefault(item => item.Quantity > 0);
            _itemToPlace = (availableItem != null) ? availableItem.BlueprintId : null;
        }
        
        isPlacingModel = (_itemToPlace != null) && isPlacingModel;
        
        MapController.ShowSpotsSelectionState(isPlacingModel, _itemToPlace);
        SetBaseScreenMode(isPlacingModel ? BaseBuildingScreen.MainScreenMode.EDITING : BaseBuildingScreen.MainScreenMode.IDLE);
    }

    private void SetBaseScreenMode(BaseBuildingScreen.MainScreenMode mode)
    {
        UIManager.GetActiveScreen<BaseBuildingScreen>("BaseBuildingScreen").SetMode(mode);
    }

    public void OnReplaceItem()
    {
        OpenInventory(InventorySelectionState.REPLACE);
    }
    
    public void PlayTutorialLevel()
    {
        var jsonResource = Resources.Load<TextAsset>(@"screenyBlueprint/screeny");
        var json = SimpleJSON.JSONNode.Parse(jsonResource.text);
        OnTutorialLevelReceived("Screeny", new BlueprintDefinition(json));
    }

    private void OnTutorialLevelReceived(string displayName, BlueprintDefinition blueprint)
    {
        // GameState.BaseBuilding is the state stored in the parameters, paired with a tutorial
        // definition and the default mechanic.
        var gamePlayParameters = new GameStateGamePlayParameters(GameState.BaseBuilding,
                                                                 new TutorialChallengeDefinition(displayName, blueprint.Id, blueprint.Version),
                                                                 blueprint,
                                                                 new GameplayMechanicFactory().GetDefaultGameModeDefinition(),
                                                                 null);
        GameLogic.SwitchToStateWithLoader(GameState.GamePlay, gamePlayParameters);
    }

    public bool CanShowMapButton
    {
        get { return true; }
    }

    public bool CanShowBaseButton
    {
        get { return false; }
    }

    public GameState State
    {
        get { return GameState.BaseBuilding; }
    }

    public void OnTapEditionCancel()
    {
        _itemToPlace = null;
        _spotControllerToPlace = null;
        SetMapSelectionState(false);
    }

    public void BeforeChangeState() {}

    /// <summary>
    /// If a spot was tapped earlier, the item is placed right away; otherwise selection mode starts
    /// and waits for a tap.
    /// </summary>
    public void OnItemSelectedForPlace(string item)
    {
        _itemToPlace = item;
        if (_spotControllerToPlace != null)
            PlaceItem();
        else
            SetMapSelectionState(true);
    }

    /// <summary>
    /// Prefers the blueprint of a random challenge just finished and otherwise falls back to the
    /// first inventory item. It returns null when there is no such result and the inventory is
    /// empty.
    /// </summary>
    public string GetLastHypercubeModelWon()
    {
        string blueprintId = null;
        if (HasChallengeResult() && _gameStateParameters.ChallengeResult.IsRandomChallenge())
        {
            blueprintId = _gameStateParameters.ChallengeResult.ChallengeDefinition.BlueprintId;
        }
        if (blueprintId == null && InventoryFacade.GetItems().Count > 0)
        {
            blueprintId = InventoryFacade.GetItems()[0].BlueprintId;
        }
        return blueprintId;
    }

    public void SetTooltipsEnabled(bool enable)
    {
        MapController.SetTooltipsEnabled(enable);
    }
}
