/*
 * Drives one palette button. SetupInfo builds its model, tints the Image from the hex colour and
 * records the container. A tap hands the item to that container, which decides selection. Select
 * keeps the Selection highlight matched to the model. A tap, or a read of Color or IsSelected,
 * before SetupInfo runs hits a null model or parent.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Game.Logic.FreeMode.Menu {
    public class FreeColorItemView : MonoBehaviour {

        public Button ColorSelectedButton;
        public GameObject Selection;

        public bool IsSelected{
            get { return _model.IsSelected; }
        }

        private FreeColorItemModel _model;
        private FreeColorItemsContainer _parent;

		public string Color { get { return _model.Color; } }

		private void Awake() {
            ColorSelectedButton.onClick.AddListener(OnTap);
        }

        private void OnTap(){
            _parent.OnColorSelected(this);
        }

        public void SetupInfo(string color, FreeColorItemsContainer parentList) {
            _model = new FreeColorItemModel(color);

            base.GetComponent<Image>().color = ColorUtils.HexToColor(color);
            _parent = parentList;
            Select(false);
        }

        public void Select(bool value) {
            _model.Select(value);
            this.Selection.SetActive(_model.IsSelected);
        }
    }
}
