/*
 * Manages the three inventory tabs inside a horizontal slide view. Initialize must run once first:
 * it wires the buttons, creates one tab prefab per mode under the scroll content, and registers
 * screen indices 0 to 2. Each tab's own component is initialized lazily: collections when the
 * normal inventory is shown, hypercube on its first selection, and personal on its first click
 * with free mode enabled. MoveScrollToTab is the single place that changes ActualTabMode; it
 * updates the tab visuals and checks triggers after each real switch.
 */
using System;
using System.Collections.Generic;
using Garvotor.Utils.Assets;
using Game.Data.Player.Inventory;
using Game.Facades;
using Game.UI;
using Game.Utils;
using UnityEngine;
using UnityEngine.UI;

public class InventoryTabModesContainer : MonoBehaviour
{
    /// <summary>
    /// The integer values double as screen indices for GoToScreen and must match the indices 0, 1,
    /// 2 set in SetupScrollRect. NONE is never scrolled to.
    /// </summary>
    public enum TabMode
    {
        COLLECTIONS = 0,
        HYPERCUBE = 1,
        PERSONAL = 2,
        NONE = 3,
    };

    [Header("References")] public HorizontalSlideView ModesSlideScrollRect;

    [Header("Buttons")] public Button CollectionsModeBtn;
    public Button HypercubeModeBtn;
    public Button PersonalBtn;

    [Header("Tabs")] public List<InventoryTabModeView> TabModeViews;

    /// <summary>
    /// Filled by InstantiateTabs. Dictionary.Add throws on a repeated mode, so calling Initialize
    /// twice would fail here.
    /// </summary>
    private readonly Dictionary<TabMode, GameObject> _tabModesGO = new Dictionary<TabMode, GameObject>();
    private InventoryHypercubeTabMode _hypercubeTabMode;
    private bool _personalTabInitialized;

    private InventorySelectionState _currentInventorySelectionState;
    private InventoryModelActions _modelActions;
    private InventoryShinyModelActions _shinyModelActions;
    private TabMode _forceInitialMode = TabMode.NONE;

    /// <summary>
    /// Starts at default(TabMode), which is COLLECTIONS. Until another tab has been selected,
    /// MoveScrollToTab(COLLECTIONS) returns early.
    /// </summary>
    public InventoryTabModesContainer.TabMode ActualTabMode { get; private set; }

    //we need the shinyModels cause we need the list to show the awaking/evolving/merging popups
    public void Initialize(InventoryModelActions modelActions, InventoryShinyModelActions shinyModelActions)
    {
        _modelActions = modelActions;
        _shinyModelActions = shinyModelActions;
        AddButtonsListeners();
        InstantiateTabs();
        SetupScrollRect();
    }

    private void AddButtonsListeners()
    {
        CollectionsModeBtn.onClick.AddListener(() => { MoveScrollToTab(TabMode.COLLECTIONS); });

        HypercubeModeBtn.onClick.AddListener(HypercubeButtonClicked);
        PersonalBtn.onClick.AddListener(PersonalButtonClicked);
    }

    private void InstantiateTabs()
    {
        InstantiateTabMode(TabMode.COLLECTIONS);
        InstantiateTabMode(TabMode.HYPERCUBE);
        InstantiateTabMode(TabMode.PERSONAL);
    }

    private void InstantiateTabMode(TabMode tabMode)
    {
        var prefabName = GetPrefabName(tabMode);
        var prefabPath = "Prefabs/Popups/Inventory/Tabs/" + prefabName;
        // Parents the new tab under the slide view, keeping its local layout.
        var tabModeGO = Instantiate(AssetsManager.LoadPrefab(prefabPath), ModesSlideScrollRect.transform, false);
        _tabModesGO.Add(tabMode, tabModeGO);
    }

    /// <summary>
    /// Example: HYPERCUBE gives "hypercube", which loads "Prefabs/Popups/Inventory/Tabs/hypercube".
    /// </summary>
    private string GetPrefabName(TabMode tabMode)
    {
        return string.Format("{0}", tabMode.ToString().ToLower());
    }

    private void SetupScrollRect()
    {
        // These indices line up with the TabMode values.
        ModesSlideScrollRect.SetTabsIndexs(new[]{0,1,2});
        ModesSlideScrollRect.UpdateTabScreensSize(gameObject);
    }

    public void ShowInventoryByState(InventorySelectionState inventorySelectionState)
    {
        // Every state other than NORMAL uses the editing view.
        Action inventoryModeToShow = inventorySelectionState == InventorySelectionState.NORMAL
            ? (Action) ShowNormalInventory
            : ShowEditingBaseInventory;

        inventoryModeToShow();
    }

    private void ShowNormalInventory()
    {
        InstantiateCollections();
    }

    private void ShowEditingBaseInventory()
    {
        // If the user is already on hypercube or personal, that tab stays.
        if (ActualTabMode == TabMode.HYPERCUBE || ActualTabMode == TabMode.PERSONAL)
            return;

        // In editing mode, collections is disabled and the hypercube tab is forced.
        CollectionsModeBtn.interactable = false;
        HypercubeButtonClicked();
    }

    private void InstantiateCollections()
    {
        _tabModesGO[TabMode.COLLECTIONS].GetComponent<InventoryCollectionsTabMode>()
            .Initialize(_modelActions, _shinyModelActions);
    }

    private void HypercubeButtonClicked()
    {
        // Initialized only the first time; later clicks just scroll.
        if (_hypercubeTabMode == null)
        {
            _hypercubeTabMode = _tabModesGO[TabMode.HYPERCUBE].GetComponent<InventoryHypercubeTabMode>();
            _hypercubeTabMode.Initialize(_modelActions);
            _hypercubeTabMode.RefreshViewState();
        }

        MoveScrollToTab(TabMode.HYPERCUBE);
    }

    private void MoveScrollToTab(TabMode tabMode)
    {
        // Skips a repeat selection, NONE, and collections while the selection state is not NORMAL.
        if (ActualTabMode == tabMode || tabMode == TabMode.NONE || IsCollectionTabBlocked(tabMode)) return;

        ModesSlideScrollRect.GoToScreen((int) tabMode);
        ActualTabMode = tabMode;
        OnTabSelected(tabMode);

        // Triggers are checked only after an actual tab change.
        TriggersFacade.Instance.CheckTriggers();
    }

    private void OnTabSelected(TabMode tabMode)
    {
        foreach (var tabModeView in TabModeViews)
        {
            var isSelected = tabModeView.TabMode == tabMode;
            tabModeView.ActiveAsset.SetActive(isSelected);
            tabModeView.InactiveAsset.SetActive(!isSelected);
        }
    }

    private bool IsCollectionTabBlocked(TabMode tabMode)
    {
        return _currentInventorySelectionState != InventorySelectionState.NORMAL &&
               tabMode == TabMode.COLLECTIONS;
    }

    private void PersonalButtonClicked()
    {
        if (FeatureService.Instance.IsFreeModeEnabled())
        {
            // The flag is set after the first successful click, so the tab component is
            // initialized only once.
            if (!_personalTabInitialized)
            {
                var component = _tabModesGO[TabMode.PERSONAL].GetComponent<InventoryPersonalRarityTab>();
                component.Initialize(ModelRarity.PERSONAL, _modelActions);
            }

            _personalTabInitialized = true;
            MoveScrollToTab(TabMode.PERSONAL);
        }
        else
        {
            // Without free mode, a tooltip is shown instead, with "level" filled as "3".
            InfoTooltip.Create(PersonalBtn.transform, null, InfoTooltip.Views.S, "freemode", Vector2.zero,
                new Dictionary<string, object> {{"level", 3.ToString()}});
        }
    }

    /// <summary>
    /// Does nothing until the hypercube tab has been opened once.
    /// </summary>
    public void RefreshViewState()
    {
        if (_hypercubeTabMode != null)
            _hypercubeTabMode.RefreshViewState();
    }

    public void Close()
    {
        if (_hypercubeTabMode != null)
            _hypercubeTabMode.Close();
    }
}
