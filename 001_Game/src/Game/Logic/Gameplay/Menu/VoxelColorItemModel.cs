/*
 * Stock of one colour plus a selection flag. Removals clamp at 0, and returns cap at the starting
 * stock.
 */
using UnityEngine;

namespace Game.Logic.Gameplay.Menu
{
    public class VoxelColorItemModel
    {
        private readonly int _initialStock;

        public VoxelColorItemModel(string color, int stock)
        {
            Color = color;
            _initialStock = stock;
            CurrentStock = stock;
        }

        public string Color { get; private set; }
        public int CurrentStock { get; private set; }
        public bool IsSelected { get; private set; }

        public void Select(bool value)
        {
            IsSelected = value;
        }

        public void RemoveManyFromStock(int amount)
        {
            // Removing more than is left clamps to 0. Example: 2 minus 5 gives 0.
            CurrentStock = Mathf.Max(0, CurrentStock - amount);
        }

        public void ReturnOneToStock()
        {
            // Returns past the starting stock are ignored.
            CurrentStock = Mathf.Min(_initialStock, CurrentStock + 1);
        }

        public void ResetStock()
        {
            // Restores the amount given at construction.
            CurrentStock = _initialStock;
        }
    }
}
