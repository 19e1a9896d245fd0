/*
 * Shows one palette color as a tappable item. A VoxelColorItemModel holds the color, stock and
 * selection, and each change is mirrored to the VoxelColorItemAnimator on the same object. Taps go
 * to the parent container, which decides selection for all items. Awake must run before SetupInfo
 * because SetupInfo uses the animator, and SetupInfo must run before any other call because the
 * model and parent stay null until then.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Game.Logic.Gameplay.Menu
{
    public class VoxelColorItemView : MonoBehaviour
    {
        public Button ColorSelectedButton;

        private VoxelColorItemModel _model;
        private VoxelColorItemAnimator _cubesAnimator;
        private VoxelColorItemsContainer _parent;

        private void Awake()
        {
            ColorSelectedButton.onClick.AddListener(OnTap);
            // The animator is looked up on this same GameObject; without it SetupInfo and every
            // stock call fail.
            _cubesAnimator = transform.GetComponent<VoxelColorItemAnimator>();
        }

        public void SetupInfo(string color, int stock, VoxelColorItemsContainer parentList)
        {
            _model = new VoxelColorItemModel(color, stock);
            _parent = parentList;
            _cubesAnimator.SetColor(_model.Color);
            // Passing true makes the animator show the starting stock right away.
            ResetStock(true);
        }

        private void OnTap()
        {
            // Selection is left to the container so it can also deselect every other item.
            _parent.OnColorSelected(this);
        }

        public void Select(bool value)
        {
            _model.Select(value);
            _cubesAnimator.SetSelected(IsSelected, _model.CurrentStock);
        }
        
        public bool RemoveManyFromStock(int amount)
        {
            _model.RemoveManyFromStock(amount);
            _cubesAnimator.AnimateRemoveItem(_model.CurrentStock);
            // Returns true while any stock remains; removing 5 from a stock of 5 returns false.
            return _model.CurrentStock > 0;
        }

        public bool ReturnOneToStock()
        {
            _model.ReturnOneToStock();

            // The item hides at zero stock and reappears as soon as a voxel is returned.
            gameObject.SetActive(_model.CurrentStock > 0);

            // If the container's total stock is 1 after this return, this voxel is the only one
            // left anywhere, so its color is selected automatically; the container's
            // OnColorSelected then deselects the other items.
            if (VoxelIsTheOnlyOne())
            {
                _model.Select(true);
                _parent.OnColorSelected(this);
            }

            _cubesAnimator.AnimateReturnItem(IsSelected, _model.CurrentStock);
            
            return _model.CurrentStock > 0;
        }

        public void ResetStock(bool animate)
        {
            _model.ResetStock();
            // With animate false only the model resets, and the visuals stay stale until
            // OnStockUpdated runs, for example through the container's RefreshStock.
            if (animate)
                OnStockUpdated();
        }

        public void OnStockUpdated()
        {
            _cubesAnimator.StockUpdated(_model.CurrentStock);
        }
        
        private bool VoxelIsTheOnlyOne()
        {
            return _parent.GetStockCount() == 1;
        }

        public int CurrentStock
        {
            get { return _model.CurrentStock; }
        }

        public bool IsSelected
        {
            get { return _model.IsSelected; }
        }

        public string Color
        {
            get { { return _model.Color; } }
        }
        
    }
}
