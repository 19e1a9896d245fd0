/*
 * Gameplay-facing front for the color list. It sets up the palette from a blueprint and an
 * autocolor rule, forwards stock changes to the container, and slides the whole menu in and out.
 * When the rule's TintUncolored flag is set, one entry in the facade's default uncolored color,
 * with stock equal to the blueprint's voxel count, replaces the palette, and each stock call is
 * redirected to that color whatever color the caller passes. It also swaps between the color list
 * and a colorless item through chained callbacks.
 */
using System;
using System.Collections.Generic;
using Garvotor.Tweening;
using Game.Facades;
using Game.Inputs;
using Game.Logic;
using UnityEngine;
using Garvotor.Utils;
using Game.GameData;
using UnityEngine.UI;

namespace Game.Logic.Gameplay.Menu
{    
    public class VoxelColorsMenu : MonoBehaviour
    {

        public VoxelColorItemsContainer VoxelColorItems;
        public TweenRectPosition ColorsMenuTweenRectPosition;
        /// <summary>
        /// Set from the rule's UsePalette; while false, Show does nothing, but Hide still runs.
        /// </summary>
        public bool Enabled { get; set; }
        public GameObject colorsContainer;
        public ColorlessItem ColorlessPrefab;
        /// <summary>
        /// Mirrors autoColor.TintUncolored; while true, every stock call uses the uncolored default
        /// color.
        /// </summary>
        private bool _isPacing = false;
        private ColorlessItem _colorlessItem;

        private void Awake()
        {
            // The colorless item is created as a child of this menu, and the menu is snapped to
            // its hidden spot without animation.
            _colorlessItem = Instantiate(ColorlessPrefab,gameObject.transform);
            Hide(false);
        }

        public void StartGame()
        {
            VoxelColorItems.StartGame();
        }

        public virtual void SetupColorPalette(BlueprintDefinition bpDef, List<string> order, AutocolorRule autoColor)
        {
            Enabled = autoColor.UsePalette;
            _isPacing = autoColor.TintUncolored;
            if (!_isPacing)
            {
                VoxelColorItems.SetupColorPalette(bpDef.Palette, bpDef.PaletteStock, order);
            }
            else
            {
                // A blueprint with 120 voxels gives one uncolored entry with stock 120. The same
                // key is used in all three collections because the container reads stock[color]
                // for each color in the order list.
                var singlePalette = new string[] { AbstractFacade<GameplayFacade>.Instance.GetUncoloredDefault() };
                var singleDic = new Dictionary<string, int> { { AbstractFacade<GameplayFacade>.Instance.GetUncoloredDefault(), bpDef.VoxelsDef.Length } };
                var singleLst = new List<string> { AbstractFacade<GameplayFacade>.Instance.GetUncoloredDefault() };
                VoxelColorItems.SetupColorPalette(singlePalette, singleDic, singleLst);
            }
        }

        public int GetStockCount()
        {
            return VoxelColorItems.GetStockCount();
        }

        public virtual void RemoveVoxelsFromStock(string color, int amount)
        {
            if (!_isPacing)
                VoxelColorItems.RemoveVoxelsFromStock(color, amount);
            else
                VoxelColorItems.RemoveVoxelsFromStock(AbstractFacade<GameplayFacade>.Instance.GetUncoloredDefault(), amount);
        }       

        public virtual void RemoveVoxelFromStock(string color)
        {
            // Same routing as RemoveVoxelsFromStock, with an amount of 1.
            if (!_isPacing)
                VoxelColorItems.RemoveVoxelsFromStock(color, 1);
            else
                VoxelColorItems.RemoveVoxelsFromStock(AbstractFacade<GameplayFacade>.Instance.GetUncoloredDefault(), 1);
        }

        public virtual void ReturnVoxelToStock(string color)
        {
            // A returned voxel goes back to the single uncolored entry in tint mode, whatever its
            // color.
            if (!_isPacing)
                VoxelColorItems.ReturnVoxelToStock(color);
            else
                VoxelColorItems.ReturnVoxelToStock(AbstractFacade<GameplayFacade>.Instance.GetUncoloredDefault());

        }

        public void ResetAllStock(bool animate)
        {
            VoxelColorItems.ResetAllStock(animate);
        }

        public void RefreshStock()
        {
            VoxelColorItems.RefreshStock();
        }

        public void Show()
        {
            if(!Enabled)
                return;
            ColorsMenuTweenRectPosition.Play(true);
        }

        public void Hide(bool anim = true)
        {
            if (anim)
                ColorsMenuTweenRectPosition.Play(false);
            else
                ColorsMenuTweenRectPosition.GetComponent<RectTransform>().anchoredPosition = new Vector3 (0, ColorsMenuTweenRectPosition.From.y,0);
        }
        public void HideColors()
        {
            // Only deactivates colorsContainer; no tween is played or changed.
            colorsContainer.SetActive(false);
        }
        public void Dispose()
        {
            // Destroys the whole menu object, including the colorless item created as its child in
            // Awake.
            Destroy(this.gameObject);
        }

        public void SwitchToColorless(System.Action highlightAllNodes)
        {
            // The list slides aside while the colorless item appears; highlightAllNodes is passed
            // on to that item.
            HideColorsMenuToRight();
            _colorlessItem.Show(highlightAllNodes);
        }

        private void HideColorsMenuToRight()
        {
            VoxelColorItems.HideColorsMenuToRight();
        }

        public void SwithFromColorless(System.Action afterColorlessItemHiden, System.Action onFinished)
        {
            // The order is fixed: the colorless item hides first, and only in its completion does
            // afterColorlessItemHiden run and the list slide back in, with onFinished firing when
            // that tween ends.
            _colorlessItem.Hide(() =>
            {
                afterColorlessItemHiden();
                VoxelColorItems.ShowColorsMenuFromRight(onFinished);
            });
        }
    }
}
