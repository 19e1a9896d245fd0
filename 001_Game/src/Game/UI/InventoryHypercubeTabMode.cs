/*
 * Hosts three rarity tabs (common, rare, exceptional) in a horizontal slide view and keeps the
 * rarity buttons, the scroll position and the tabs' opened or closed state in step. Initialize
 * defers all setup to the end of the frame through a coroutine. The tabs are then built from one
 * prefab, the slide view is given screen indices 0 to 2, the buttons get listeners and tab 0 is
 * forced. Button clicks cast the rarity to an int, so each enum value also serves as the screen
 * index. _actualRarity tracks the open tab, and switching closes the old tab before opening the
 * new one.
 */
using System.Collections;
using System.Collections.Generic;
using Garvotor.Utils.Assets;
using Game.Data.Player.Inventory;
using Game.Facades;
using UnityEngine;
using UnityEngine.UI;

namespace Game.UI
{
    /// <summary>
    /// One button entry per rarity; its active and inactive visuals are toggled by
    /// AnimateRarityButtonsColors.
    /// </summary>
    [System.Serializable]
    public class InventoryRarityButtons
    {
        public ModelRarity Rarity;
        public Button Btn;
        public GameObject ActiveAsset;
        public GameObject InactiveAsset;
    }

    public class InventoryHypercubeTabMode : MonoBehaviour
    {
        public HorizontalSlideView HypercubeSlideScrollRect;
        public List<InventoryRarityButtons> RarityButtons;

        /// <summary>
        /// Filled by InstantiateRarityTab; Dictionary.Add throws on a repeated rarity, so each
        /// rarity can be created only once.
        /// </summary>
        private readonly Dictionary<ModelRarity, InventoryRarityTab> _rarityTabs =
            new Dictionary<ModelRarity, InventoryRarityTab>();

        /// <summary>
        /// Starts at default(ModelRarity), which is (ModelRarity)0, so the first ForceTab(0)
        /// matches it and returns before TabOpened is called.
        /// </summary>
        private ModelRarity _actualRarity;

        public void Initialize(InventoryModelActions modelActions)
        {
            StartCoroutine(InstantiateAfterOneFrame(modelActions));
        }

        private IEnumerator InstantiateAfterOneFrame(InventoryModelActions modelActions)
        {
            // Nothing below runs until the end of the current frame, so right after Initialize
            // returns the dictionary is still empty.
            yield return new WaitForEndOfFrame();
            InstantiateRarityTabs(modelActions);
            SetupScrollRect();
            AddButtonsListeners();
            ForceTab(0);
        }

        private void InstantiateRarityTabs(InventoryModelActions modelActions)
        {
            InstantiateRarityTab(ModelRarity.COMMON, modelActions);
            InstantiateRarityTab(ModelRarity.RARE, modelActions);
            InstantiateRarityTab(ModelRarity.EXCEPTIONAL, modelActions);
        }

        private void InstantiateRarityTab(ModelRarity rarity, InventoryModelActions modelActions)
        {
            var rarityTab = Instantiate(AssetsManager.LoadPrefab("Prefabs/Popups/Inventory/RarityTab"));
            // worldPositionStays is false, so the tab keeps its local layout values under the
            // slide view.
            rarityTab.transform.SetParent(HypercubeSlideScrollRect.transform, false);
            var rarityTabComponent = rarityTab.GetComponent<InventoryRarityTab>();
            rarityTabComponent.Initialize(rarity, modelActions);
            _rarityTabs.Add(rarity, rarityTabComponent);
            Debug.LogFormat("Instantiate rarity scroll {0}", rarity);
        }

        private void SetupScrollRect()
        {
            // Indices 0, 1 and 2 match the three tabs created above, in the same order.
            HypercubeSlideScrollRect.SetTabsIndexs(new[] {0, 1, 2});
            HypercubeSlideScrollRect.UpdateTabScreensSize(gameObject);
        }

        private void AddButtonsListeners()
        {
            foreach (var view in RarityButtons)
            {
                // Each lambda captures its own foreach variable, so every button scrolls to its
                // own rarity.
                view.Btn.onClick.AddListener(() => { MoveScrollToTab((int) view.Rarity); });
            }
        }

        private void MoveScrollToTab(int tab)
        {
            if (_actualRarity.Equals(tab))
            {
                return;
            }

            HypercubeSlideScrollRect.GoToScreen(tab);
            OnTabSelected(tab);
        }

        private void OnTabSelected(int raritySelected)
        {
            // Assumes each tab index equals the enum's underlying value.
            var rarity = (ModelRarity) raritySelected;
            // Buttons are recolored even when the rarity is unchanged.
            AnimateRarityButtonsColors(rarity);

            if (_actualRarity.Equals(rarity))
            {
                return;
            }

            // The old tab is closed first, so it is marked seen and its new-item indicators are
            // cleared before the new tab opens.
            _rarityTabs[_actualRarity].TabClosed();
            _rarityTabs[rarity].TabOpened();
            _actualRarity = rarity;
        }

        private void AnimateRarityButtonsColors(ModelRarity rarity)
        {
            foreach (var activable in RarityButtons)
            {
                var isActive = activable.Rarity == rarity;
                activable.InactiveAsset.SetActive(!isActive);
                activable.ActiveAsset.SetActive(isActive);
            }
        }

        private void ForceTab(int rarity)
        {
            HypercubeSlideScrollRect.ForceScrollToStartingTab(rarity);
            OnTabSelected(rarity);
        }

        public void RefreshViewState()
        {
            UpdateBlueprintsId();
        }

        private void UpdateBlueprintsId()
        {
            // Each tab rebuilds its preview list from its current items.
            foreach (var rarity in _rarityTabs.Keys)
            {
                _rarityTabs[rarity].UpdateBlueprintsId();
            }
        }

        public void Close()
        {
            // Only the currently open tab is closed and marked seen.
            _rarityTabs[_actualRarity].TabClosed();
        }
    }
}
