/*
 * Holds one palette entry as a colour string plus a selection flag. The flag starts false and
 * changes only through Select, and only derived types can set the colour.
 */
using UnityEngine.UI;

namespace Game.Logic.FreeMode.Menu {
    public class FreeColorItemModel {

        private bool _isSelected;
        private string _color;
        public bool IsSelected {
            get { return _isSelected; }
        }

        public string Color { get { return _color; } protected set { this._color = value; } }
                
        public FreeColorItemModel(string color) {
            _isSelected = false;
            _color = color;
        }

        public void Select(bool value) {
            this._isSelected = value;
        }

    }
}
