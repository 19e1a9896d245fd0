/*
 * Builds one list item per palette color that has stock, then keeps that list in step with the
 * gameplay constructor's selected color as voxels are used, returned or reset. SetupColorPalette
 * must run before any other method, since every other method reads the item list it creates. After
 * the start tween, and whenever the selected color runs out, the first item with stock in palette
 * order gets selected. When no item has stock, the current selection is kept.
 */
using System.Collections.Generic;
using System.Linq;
using Garvotor.Utils.Assets;
using Garvotor.Tweening;
using Game.Logic;
using UnityEngine;

namespace Game.Logic.Gameplay.Menu
{
    public class VoxelColorItemsContainer : MonoBehaviour
    {
        public Transform ColorItemsContainer;
        public TweenRectPosition TweenContainerPosition;
        public TweenRectPosition ColorlessTweenRectPosition;

        /// <summary>
        /// Holds only the colors that had stock at setup, in paletteOrder order.
        /// </summary>
        private List<VoxelColorItemView> _items;

        /// <summary>
        /// Every color in paletteOrder needs a key in stock, or the lookup throws. For example,
        /// with stock {red: 3, blue: 0} and order [red, blue], only a red item is made.
        /// </summary>
        public void SetupColorPalette(string[] palette, Dictionary<string, int> stock, List<string> paletteOrder)
        {
            _items = new List<VoxelColorItemView>();

            foreach (var color in paletteOrder)
            {
                var colorStock = stock[color];
                if (colorStock <= 0)
                    continue;

                var listItem = Instantiate(AssetsManager.LoadPrefab("Prefabs/Screens/Gameplay/ListItem"), ColorItemsContainer);
                listItem.GetComponent<VoxelColorItemView>().SetupInfo(color, colorStock, this);
                _items.Add(listItem.GetComponent<VoxelColorItemView>());
            }
        }

        public void StartGame()
        {
            // Selection waits until the slide-in tween finishes.
            TweenContainerPosition.SetOnFinished(OnStartTweenCompleted).Play(true);
        }
        
        private void OnStartTweenCompleted()
        {
            var firstItemWithStock = _items.FirstOrDefault(colorItem => colorItem.CurrentStock > 0);
            if (firstItemWithStock != null)
                OnColorSelected(firstItemWithStock);
        }
        
        public void OnColorSelected(VoxelColorItemView item)
        {
            // The constructor's color is set first, then the views are updated so only this item
            // shows as selected.
            GameLogic.Instance.GetGameStateGamePlay().Constructor.SetColorSelected(item.Color);

            item.Select(true);

            foreach (var listItem in _items)
            {
                if (listItem != item)
                    listItem.Select(false);
            }
        }

        /// <summary>
        /// The color must belong to an item made at setup, since a missing color gives a null item
        /// here.
        /// </summary>
        public void RemoveVoxelsFromStock(string color, int amount)
        {
            var correspondingItem = ItemOfColor(color);
            correspondingItem.RemoveManyFromStock(amount);

            // Selection only moves once this color's stock reaches zero or below.
            if(correspondingItem.CurrentStock > 0)
                return;
            
            SelectFirstItemWithStock();
        }

        public void ReturnVoxelToStock(string color)
        {
            ItemOfColor(color).ReturnOneToStock();
        }

        public void ResetAllStock(bool animate)
        {
            foreach (var item in _items)
                item.ResetStock(animate);
            
            SelectFirstItemWithStock();
        }

        private void SelectFirstItemWithStock()
        {
            var firstItemWithStock = _items.FirstOrDefault(item => item.CurrentStock > 0);
            if (firstItemWithStock != null)
                OnColorSelected(firstItemWithStock);
        }

        public void RefreshStock()
        {
            foreach (var item in _items)
            {
                item.OnStockUpdated();
            }
        }

        public int GetStockCount()
        {
            return _items.Sum(item => item.CurrentStock);
        }

        /// <summary>
        /// Returns the first item with a matching color, or null if there is none.
        /// </summary>
        private VoxelColorItemView ItemOfColor(string color)
        {
            return _items.FirstOrDefault(item => item.Color == color);
        }

        public void HideColorsMenuToRight() {
            // Clears any callback left by ShowColorsMenuFromRight, since both methods share this
            // tween.
            ColorlessTweenRectPosition.SetOnFinished(null).Play(true);
        }

        public void ShowColorsMenuFromRight(System.Action onFinished) {
            ColorlessTweenRectPosition.SetOnFinished(onFinished).Play(false);
        }
    }
}
