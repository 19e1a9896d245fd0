/*
 * View of one colour entry. It tints each cube mesh, shows the stock count with one visible cube
 * per unit, and scales up when selected. Removing the last unit shrinks the whole item away.
 */
using Game.Logic.Gameplay.Constructor;
using Garvotor.Tweening;
using UnityEngine;

namespace Game.Logic.Gameplay.Menu
{
    public class VoxelColorItemAnimator : MonoBehaviour
    {
        private const float SCALE_DURATION = 0.2f;
        private static readonly Vector3 SelectedScale = new Vector3(1.2f, 1.2f, 1.2f);

        public MeshRenderer[] Cubes;
        public TMPro.TMP_Text StockText;
        public GameObject SelectedMark;

        public void SetColor(string color)
        {
            foreach (var cube in Cubes)
            {
                // Relies on TextureChanger.Instance being set when this is called.
                TextureChanger.Instance.TintTexture(cube, color);
            }
        }

        public void SetSelected(bool selected, int stock)
        {
            if (SelectedMark != null) SelectedMark.SetActive(selected);
            TweenScale.Begin(gameObject, SCALE_DURATION, selected ? SelectedScale : Vector3.one);
            StockUpdated(stock);
        }

        public void StockUpdated(int stock)
        {
            if (StockText != null) StockText.text = stock.ToString();
            for (int i = 0; i < Cubes.Length; i++)
            {
                // Example: with 3 cubes, stock 2 shows the first two, and any stock above 3 shows
                // all of them.
                Cubes[i].gameObject.SetActive(i < stock);
            }
        }

        public void AnimateRemoveItem(int stock)
        {
            StockUpdated(stock);
            // Only an empty stock shrinks the item to nothing; AnimateReturnItem brings it back.
            if (stock <= 0)
            {
                TweenScale.Begin(gameObject, SCALE_DURATION, Vector3.zero);
            }
        }

        public void AnimateReturnItem(bool selected, int stock)
        {
            // Scale starts at zero, so the return always pops in from nothing, even if the item
            // was never shrunk.
            transform.localScale = Vector3.zero;
            TweenScale.Begin(gameObject, SCALE_DURATION, selected ? SelectedScale : Vector3.one);
            StockUpdated(stock);
        }
    }
}
